using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles aiming, throwing stones, player life and the game-over menu.
/// </summary>
public class ShootController : MonoBehaviour
{
    public GameObject Projectile;
    public List<GameObject> Geworfen;
    public float Speed = 15f;
    /// <summary>
    /// Seconds since the last throw; a throw needs at least tim seconds.
    /// </summary>
    private float counter;
    public float tim = .2f;
    public float Life = 100f;
    public bool Alive = true;

    void Update()
    {
        counter += Time.deltaTime;

        //Objekte an Mausposition bzw. auf dem Boden ausrichten, damit sie NICHT nach links oder rechts etc. geworfen werden

        Ray Unten = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit Hits;

        if (Physics.Raycast(Unten, out Hits))
        {
            // Uses the player's own height so aiming turns only around the vertical axis.
            transform.LookAt(new Vector3(Hits.point.x, transform.position.y, Hits.point.z));
        }
        
        //Wenn die linke Maustaste gedrückt wird, wird ein Würfel aus der EditorGUI erstellt.Warten wird verwendet um eine art Countdown
        //einzurichten um nicht zuviele Würfel gleichzeitig zu schmeissen da das eine art LAG verursacht

        if (Input.GetKey(KeyCode.Mouse0) && counter >= tim)
        {

            //Basically wir erstellen ein neues Objekt aus Projectile = Cube und geben sie in die Geworfenen Liste

            GameObject clone = (GameObject)Instantiate(Projectile, transform.position, transform.rotation);
            // EnemyController recognises hits by this exact name.
            clone.name = "Stone";
            // Stones expire after two seconds; their list entries then turn null and are pruned
            // below.
            Destroy(clone, 2.0f);
            Geworfen.Add(clone);
            counter = 0f;
        }

        //Lasse die Würfel in Bewegung bis Sie zerstört wurden
        List<int> ToDelete = new List<int>();
        for(int i = 0; i < Geworfen.Count; i++)
        {
            if(Geworfen[i] != null)
            {
                Geworfen[i].transform.position += Geworfen[i].transform.forward * Time.deltaTime * Speed;
            }
            else
            {
                ToDelete.Add(i);
            }
        }
        try
        {
            // Indices were gathered ascending, so removing from the end keeps the rest valid.
            for (int x = ToDelete.Count - 1; x >= 0; x--)
            {
                Geworfen.RemoveAt(ToDelete[x]);
            }
        }
        catch(System.ArgumentOutOfRangeException)
        {

        }
        if(Life <= 0)
        {
            Alive = false;
            // A near-zero time scale almost freezes play while the menu stays usable.
            Time.timeScale = 0.01f;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(collision.gameObject.tag == "Enemy")
        {
            Life -= 10;
        }
    }
    
    void OnGUI()
    {
        if(!Alive)
        {
            GUI.Box(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 60, 300, 110), "Du Bist K.O.!!/You are K.O.!!");
            if(GUI.Button(new Rect(Screen.width / 2 - 140, Screen.height / 2 - 20, 135, 30), "Reset"))
            {
                ResetLevel();
            }
            if(GUI.Button(new Rect(Screen.width / 2 + 5, Screen.height / 2-20, 135, 30), "Weg da!/Close"))
            {
                Application.Quit();
            }
        }
    }
    public void ResetLevel()
    {
        Life = 100f;
        // Destroys and clears all enemies before _Start respawns a full wave.
        foreach(GameObject G in EnemySpawner.Enemies)
        {
            Destroy(G);
        }
        EnemySpawner.Enemies.Clear();
        foreach(GameObject G in Geworfen)
        {
            Destroy(G);
        }
        Geworfen.Clear();
        // Moves the parent, so the player's transform must have one.
        transform.parent.position = new Vector3(0f, 10.84f, -10f);
        Alive = true;
        Time.timeScale = 1f;
        EnemySpawner._Start();
    }
}
