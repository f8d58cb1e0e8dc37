/*
 * Spawns a set number of enemies at random points over a panel's ground area and keeps them at
 * that count. Start copies the inspector values into static fields so the static _Start can
 * respawn the whole set later, which only works once Start has run. Each frame Update replaces
 * every destroyed enemy with a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {
    public GameObject Enemy;
    public static GameObject _Enemy;
    public GameObject PanelArea;
    public static GameObject _PanelArea;
    public int Amount = 15;
    public static int _Amount = 15;
    public int StartLife = 100;
    public static int _StartLife = 100;
    /// <summary>
    /// Spawn bounds on the ground plane.
    /// </summary>
    public static float xmin;
    public static float xmax;
    public static float zmin;
    public static float zmax;

    /// <summary>
    /// Shared with ShootController.ResetLevel, which destroys and clears it before calling _Start.
    /// </summary>
    public static List<GameObject> Enemies = new List<GameObject>();


	// Use this for initialization
	public void Start () {
        _Amount = Amount;
        _PanelArea = PanelArea;
        _Enemy = Enemy;
        _StartLife = StartLife;
        // Half the panel's world scale lies on each side of its centre, so a panel at x 0 with
        // scale 10 gives xmin -5 and xmax 5.
        xmin = PanelArea.transform.position.x - PanelArea.transform.lossyScale.x / 2f;
        xmax = PanelArea.transform.position.x + PanelArea.transform.lossyScale.x / 2f;
        zmin = PanelArea.transform.position.z - PanelArea.transform.lossyScale.z / 2f;
        zmax = PanelArea.transform.position.z + PanelArea.transform.lossyScale.z / 2f;
        for (int i = 0; i < Amount; i++)
        {
           GameObject G = (GameObject)Instantiate(Enemy, new Vector3(Random.Range(xmin, xmax), PanelArea.transform.position.y+0.5f, Random.Range(zmin,zmax)), Quaternion.identity);
            // A new material per enemy lets EnemyController darken and later destroy it without
            // touching the others.
            G.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            G.GetComponent<MeshRenderer>().sharedMaterial.color = Color.red;
            G.AddComponent<EnemyController>().Life = StartLife;
            Enemies.Add(G);
           
        }
	
	}

    /// <summary>
    /// Reads only the static copies, so it needs no spawner instance.
    /// </summary>
    public static void _Start()
    {
        xmin = _PanelArea.transform.position.x - _PanelArea.transform.lossyScale.x / 2f;
        xmax = _PanelArea.transform.position.x + _PanelArea.transform.lossyScale.x / 2f;
        zmin = _PanelArea.transform.position.z - _PanelArea.transform.lossyScale.z / 2f;
        zmax = _PanelArea.transform.position.z + _PanelArea.transform.lossyScale.z / 2f;
        for (int i = 0; i < _Amount; i++)
        {
            GameObject G = (GameObject)Instantiate(_Enemy, new Vector3(Random.Range(xmin, xmax), _PanelArea.transform.position.y + 0.5f, Random.Range(zmin, zmax)), Quaternion.identity);
            G.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            G.GetComponent<MeshRenderer>().sharedMaterial.color = Color.red;
            G.AddComponent<EnemyController>().Life = _StartLife;
            Enemies.Add(G);

        }
    }

    void Update()
    {
        List<int> ToDelete = new List<int>();
        for(int i = 0; i < Enemies.Count; i++)
        {
            // A destroyed GameObject compares equal to null in Unity, which is how killed enemies
            // show up here.
            if(Enemies[i] == null)
            {
                ToDelete.Add(i);
            }
        }
        // Removing from the highest index down keeps the lower stored indices valid; with nulls at
        // 2 and 5, removing 2 first would shift the other to 4.
        for(int i = ToDelete.Count - 1; i >= 0; i--)
        {
            Enemies.RemoveAt(ToDelete[i]);
            // Replacements use the instance fields, not the static copies.
            GameObject G = (GameObject)Instantiate(Enemy, new Vector3(Random.Range(xmin, xmax), PanelArea.transform.position.y + 0.5f, Random.Range(zmin, zmax)), Quaternion.identity);
            G.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
            G.GetComponent<MeshRenderer>().sharedMaterial.color = Color.red;
            G.AddComponent<EnemyController>().Life = StartLife;
            Enemies.Add(G);
        }
    }
  
}
