using UnityEngine;

/// <summary>
/// Walks straight at the player every frame and is destroyed once Life reaches zero.
/// </summary>
public class EnemyController : MonoBehaviour {

    private Transform Player;
    public int Life = 100;

	// Use this for initialization
	void Start () {
        Player = GameObject.FindWithTag("Player").transform;
	}
	
	// Update is called once per frame
	void Update () {
        if(Life <= 0)
        {
            Destroy(gameObject);
        }
        transform.LookAt(Player);
        transform.position += transform.forward * Time.deltaTime * 9f;
	}

    void OnCollisionEnter(Collision col)
    {
        // Matches by name, so only clones renamed "Stone" by ShootController deal damage.
        if(col.gameObject.name == "Stone")
        {
            Life -= 25;
            Destroy(col.gameObject);
            // Each enemy has its own material, so only this one darkens.
            GetComponent<MeshRenderer>().sharedMaterial.color = new Color(Life / 100f, 0f, 0f);
        }
    }

    // The spawner gives each enemy its own material, so it goes with the enemy.
    void OnDestroy()
    {
        Destroy(GetComponent<MeshRenderer>().sharedMaterial);
    }
}
