/*
 * Plays the example game under xUnit, one behaviour for each fact: the wave, chasing, aiming,
 * throwing, hitting, respawning, being hurt and the K.O. box's two buttons. xUnit makes a new
 * GameTests for each fact, so every test starts on a freshly built scene and advances it with
 * Engine.Frame at a fixed step.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, each on a fresh scene of the example, played by the stand-in's frames.</summary>
public class GameTests
{
    /// <summary>
    /// Initializers run in textual order, so Build clears and rebuilds the scene before the next
    /// line looks up the player.
    /// </summary>
    readonly EnemySpawner spawner = Example.Build();
    readonly ShootController shoot = GameObject.FindWithTag("Player").GetComponent<ShootController>();

    public GameTests()
    {
        // Input and Application are static and outlive a test, so keys held and a quit from an
        // earlier test are cleared here.
        Input.keys.Clear();
        // (460 − 400) / 20 = 3 and (380 − 300) / 20 = 4 by the stub camera's mapping.
        Input.mousePosition = new Vector3(460f, 380f, 0f); // over the ground point (3, 0, 4)
        Application.quitCalled = false;
    }

    static void Play(int frames, float step = 0.02f)
    {
        for (int i = 0; i < frames; i++) Engine.Frame(step);
    }

    static void PlayUntil(System.Func<bool> done)
    {
        // Stops when the condition holds or after 200 frames, so a condition that never holds
        // makes the following assertion fail instead of hanging.
        for (int i = 0; i < 200 && !done(); i++) Engine.Frame(0.02f);
    }

    [Fact]
    public void Wave()
    {
        spawner.Amount = 7;
        spawner.StartLife = 60;
        Play(1);
        // Seven distinct materials for seven enemies means each enemy has its own material.
        Assert.Equal(7, EnemySpawner.Enemies.Select(e => e.GetComponent<MeshRenderer>().sharedMaterial).Distinct().Count());
        foreach (var e in EnemySpawner.Enemies)
        {
            // ±10 is half of PanelArea's lossyScale of 20 in x and z.
            Assert.InRange(e.transform.position.x, -10f, 10f);
            Assert.InRange(e.transform.position.z, -10f, 10f);
            Assert.Equal(0.5f, e.transform.position.y);
            Assert.Equal(Color.red, e.GetComponent<MeshRenderer>().sharedMaterial.color);
            Assert.Equal(60, e.GetComponent<EnemyController>().Life);
        }
    }

    [Fact]
    public void Chase()
    {
        Play(2); // the enemies' controllers start on the second frame
        var far = EnemySpawner.Enemies.ToDictionary(e => e, e => Example.Distance(e, shoot.gameObject)).Where(p => p.Value > 1).ToList();
        Play(1, 0.1f);
        // Each enemy farther than 1 on the ground plane must be 0.9 closer after one 0.1 s frame.
        Assert.All(far, p => Assert.Equal(p.Value - 0.9, Example.Distance(p.Key, shoot.gameObject), 1e-4));
    }

    [Fact]
    public void Aim()
    {
        Play(1);
        // 0.6 and 0.8 are 3/5 and 4/5, the unit ground direction from the player at the origin
        // toward (3, 0, 4).
        Assert.Equal(0.6f, shoot.transform.forward.x, 1e-5);
        Assert.Equal(0.8f, shoot.transform.forward.z, 1e-5);
    }

    [Fact]
    public void Throw()
    {
        spawner.Amount = 0;
        Input.keys.Add(KeyCode.Mouse0);
        Play(3, 0.1f); // the stone leaves after tim, 0.2 s, and moves from that frame on
        var stone = Assert.Single(shoot.Geworfen);
        Assert.Equal("Stone", stone.name);
        // 2.4 is the z of a point 3 units along the facing (0.6, 0.8).
        Assert.Equal(3f * 0.8f, stone.transform.position.z, 1e-4);
        Input.keys.Clear();
        Play(18, 0.1f);
        // At game time 2.1 s the stone still exists; by 2.4 s it is destroyed and dropped from
        // Geworfen.
        Assert.True(stone != null);
        Play(3, 0.1f);
        Assert.True(stone == null);
        Assert.Empty(shoot.Geworfen);
    }

    [Fact]
    public void Hit()
    {
        spawner.Amount = 1;
        Play(1);
        var enemy = EnemySpawner.Enemies[0];
        var controller = enemy.GetComponent<EnemyController>();
        enemy.transform.position = new Vector3(0f, 0.5f, 8f);
        // (400 − 400) / 20 = 0 and (460 − 300) / 20 = 8 put the aim point at (0, 0, 8), under the
        // enemy.
        Input.mousePosition = new Vector3(400f, 460f, 0f); // over the enemy
        Input.keys.Add(KeyCode.Mouse0);
        PlayUntil(() => controller.Life < 100);
        Assert.Equal(75, controller.Life);
        Assert.Equal(0.75f, enemy.GetComponent<MeshRenderer>().sharedMaterial.color.r);
        // The stone that hit has been destroyed, so its entry in Geworfen now compares equal to
        // null.
        Assert.Contains(shoot.Geworfen, s => s == null);
        PlayUntil(() => enemy == null);
        Assert.True(enemy == null);
    }

    [Fact]
    public void Respawn()
    {
        Play(1);
        var dead = EnemySpawner.Enemies.Take(2).ToList();
        dead.ForEach(e => e.GetComponent<EnemyController>().Life = 0);
        Play(2);
        Assert.All(dead, e => Assert.True(e == null));
        // The two killed enemies are replaced, so the living count is back at 15.
        Assert.Equal(15, EnemySpawner.Enemies.Count(e => e != null));
    }

    [Fact]
    public void Hurt()
    {
        spawner.Amount = 1;
        PlayUntil(() => shoot.Life < 100f);
        Assert.Equal(90f, shoot.Life);
        shoot.Life = 10f;
        EnemySpawner.Enemies[0].transform.position = new Vector3(0f, 0.5f, 5f);
        PlayUntil(() => !shoot.Alive);
        Assert.Equal(0f, shoot.Life);
        // A K.O. slows the game to a hundredth and draws the box text, then the Reset and Close
        // buttons, in that order.
        Assert.Equal(0.01f, Time.timeScale);
        Assert.Equal(new[] { "Du Bist K.O.!!/You are K.O.!!", "Reset", "Weg da!/Close" }, GUI.texts);
    }

    [Fact]
    public void Reset()
    {
        Input.keys.Add(KeyCode.Mouse0);
        Play(2, 0.1f);
        var stone = shoot.Geworfen[0];
        shoot.Life = 0f;
        shoot.transform.parent.position = new Vector3(5f, 0f, 0f);
        // This frame draws the K.O. box, so the click on the next frame lands on its Reset button.
        Play(1);
        var old = EnemySpawner.Enemies.ToList();
        Example.Click(true);
        Assert.Equal((100f, true, 1f, false), (shoot.Life, shoot.Alive, Time.timeScale, Application.quitCalled));
        Assert.Equal(new Vector3(0f, 10.84f, -10f), shoot.transform.parent.position);
        Assert.Empty(shoot.Geworfen);
        Assert.True(stone == null);
        Assert.All(old, e => Assert.True(e == null));
        Assert.Equal(15, EnemySpawner.Enemies.Count(e => e != null));
    }

    [Fact]
    public void Close()
    {
        shoot.Life = 0f;
        Play(1);
        Example.Click(false);
        Assert.True(Application.quitCalled);
        Assert.False(shoot.Alive);
    }
}
