// Plays the scene's and the player's part: builds what the scene holds, holds the left button with the
// mouse at a screen point (arguments x y), runs frames and prints what happens.
using System;
using System.Linq;
using UnityEngine;

public static class Example
{
    // A fresh scene: ground, Enemy and Projectile prefabs, the player under its parent, the spawner.
    public static EnemySpawner Build()
    {
        Engine.scene.Clear();
        EnemySpawner.Enemies.Clear();
        Time.timeScale = 1f;
        var area = new GameObject("PanelArea");
        area.transform.lossyScale = new Vector3(20f, 1f, 20f);
        var enemy = new GameObject("Enemy", true) { tag = "Enemy" };
        enemy.AddComponent<MeshRenderer>();
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.parent = new GameObject("Parent").transform;
        player.transform.parent.position = new Vector3(0f, 10.84f, -10f);
        player.transform.position = new Vector3(0f, 0.5f, 0f);
        var shoot = player.AddComponent<ShootController>();
        shoot.Projectile = new GameObject("Projectile", true);
        shoot.Geworfen = new();
        var spawner = new GameObject("Spawner").AddComponent<EnemySpawner>();
        spawner.Enemy = enemy;
        spawner.PanelArea = area;
        return spawner;
    }

    // Plays one frame with a click on the K.O. box's Reset or Close button.
    public static void Click(bool reset)
    {
        Vector3 aim = Input.mousePosition;
        Input.mousePosition = new Vector3(Screen.width / 2 + (reset ? -70f : 70f), Screen.height / 2 + 5f, 0f);
        Input.click = true;
        Engine.Frame(0.02f);
        Input.mousePosition = aim;
    }

    // The distance of two objects on the ground plane.
    public static double Distance(GameObject a, GameObject b) =>
        Math.Sqrt(Math.Pow(a.transform.position.x - b.transform.position.x, 2) + Math.Pow(a.transform.position.z - b.transform.position.z, 2));

    public static void Main(string[] args)
    {
        Build();
        var shoot = GameObject.FindWithTag("Player").GetComponent<ShootController>();
        Input.mousePosition = args.Length == 2 ? new Vector3(float.Parse(args[0]), float.Parse(args[1]), 0f) : new Vector3(500f, 400f, 0f);
        Input.keys.Add(KeyCode.Mouse0);
        void Print(string clicked)
        {
            var enemies = EnemySpawner.Enemies.Where(e => e != null).ToList();
            Console.WriteLine($"{clicked}t={Time.time:0.00} Life={shoot.Life} Alive={shoot.Alive} facing=({shoot.transform.forward.x:0.00}, {shoot.transform.forward.z:0.00}) timeScale={Time.timeScale} enemies={enemies.Count} " +
                $"distance={enemies.Average(e => Distance(e, shoot.gameObject)):0.0} life={enemies.Sum(e => e.GetComponent<EnemyController>().Life)} " +
                $"red={string.Join("/", enemies.Select(e => e.GetComponent<MeshRenderer>().sharedMaterial.color.r).Distinct())} " +
                $"stones={shoot.Geworfen.Count} gui=[{string.Join(", ", GUI.texts)}]");
        }
        int kos = 0;
        for (float next = 0f; !Application.quitCalled; )
        {
            Engine.Frame(0.02f);
            if (Time.time < next && shoot.Alive) continue;
            Print("");
            next = Time.time + 0.5f;
            if (shoot.Alive) continue;
            Click(++kos == 1);
            Print(kos == 1 ? "clicked Reset: " : "clicked Close: ");
        }
        Console.WriteLine("Application.Quit was called");
    }
}
