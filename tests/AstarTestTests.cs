/*
 * Plays scene AstarTest and its pathfinding scripts: AstarMove's grid of walking copies, the
 * ObjectPlacer that puts and removes blocks, a following group, and scripts expected to stay idle.
 * Start loads the scene and runs one frame so the copies exist before anything reads them. Tests
 * that aim the pointer at the ground first stop every copy's Move, so that no copy walks into the
 * ray. Graph updates are checked through the "[astar]" lines the host prints.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scene AstarTest: the scripts no game scene holds, played through the host.</summary>
public class AstarTestTests
{
    /// <summary>
    /// The property reads the children of AstarMove anew on each access, so it sees copies switched
    /// off or added since the last read.
    /// </summary>
    static Transform[] Walkers => Play.Children(Play.Find("AstarMove").transform);

    static void Start()
    {
        Play.Start("AstarTest");
        Play.Do("wait 0.02");
    }

    /// <summary>Starts with every copy standing still, so that none walks under the pointer.</summary>
    static void StartWithWalkersStill()
    {
        Start();
        foreach (Transform w in Walkers) w.GetComponent<Move>().enabled = false;
    }

    [Fact]
    public void AstarMovePutsHundredFiftyCopiesOnAGrid()
    {
        Start();
        // The 150 copies have x a whole number in -5..5, y equal to 1, and z a whole number plus
        // at most one frame's walk.
        Assert.Equal(150, Walkers.Length);
        Assert.All(Walkers, w =>
        {
            // One frame of walking (at most 0.06 along +z) has passed since they were put down.
            Vector3 p = w.localPosition;
            Assert.InRange(p.x, -5, 5);
            Assert.InRange(p.z, -5, 5.07f);
            Assert.Equal(p.x, System.MathF.Round(p.x));
            // z - Floor(z + 0.001) is the part past the grid line, with 0.001 of slack for values
            // just under it. For example, z 2.05 gives 2.05 - 2 = 0.05, and z 2.9995 gives 2.9995
            // - 3 = -0.0005; both are in range.
            Assert.InRange(p.z - System.MathF.Floor(p.z + 0.001f), -0.001f, 0.07f);
            Assert.Equal(1, p.y);
        });
    }

    [Fact]
    public void CopiesWalkInCircles()
    {
        Start();
        Transform w = Walkers[0];
        // Alone, so that no other copy's controller stands in its way.
        foreach (Transform other in Walkers.Skip(1)) other.gameObject.SetActive(false);
        Vector3 start = w.position;
        Play.Do("wait 1");
        // The copy turns about 10 degrees and travels about 3 units each second, so a full turn
        // takes 36 s. The waits 1 + 1 + 34 add up to that, so the copy ends within 0.6 of where it
        // started.
        Assert.InRange(w.eulerAngles.y, 9.9f, 10.3f);
        Vector3 from = w.position;
        Play.Do("wait 1");
        Assert.InRange(Vector3.Distance(from, w.position), 2.9f, 3.05f);
        Play.Do("wait 34");
        Assert.InRange(Vector3.Distance(start, w.position), 0, 0.6f);
    }

    [Fact]
    public void AnimatorIsOffWhileOutOfView()
    {
        Start();
        Transform w = Walkers[0];
        Animator animator = w.GetComponent<Animator>();
        // With walking off, the copy stays where it is put: far behind at z -40, then back at z 5.
        w.GetComponent<Move>().enabled = false;
        w.position = new Vector3(0, 1, -40);
        // Moving out of view prints a visibility message and turns the Animator off. Moving back
        // into view turns it on again.
        Assert.Contains("不可见", Play.Do("wait 0.02"));
        Assert.False(animator.enabled);
        w.position = new Vector3(0, 1, 5);
        Assert.Contains("可见", Play.Do("wait 0.02"));
        Assert.True(animator.enabled);
    }

    /// <summary>Points at a free spot of the ground, away from the walkers.</summary>
    static Vector3 PointAtGround()
    {
        // Screen point (780, 30) is expected to fall on open ground. The ray must hit the object
        // named Ground there, and the hit point is where the block will go.
        Play.Do("mouse 780 30", "wait 0.02");
        Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity));
        Assert.Equal("Ground", hit.transform.name);
        return hit.point;
    }

    /// <summary>
    /// Keeps only the "[astar]" lines, trimmed of line endings so they compare equal to the strings
    /// built in the tests.
    /// </summary>
    static string[] GraphUpdates(string printed) => printed.Split('\n').Where(l => l.StartsWith("[astar]")).Select(l => l.Trim()).ToArray();

    [Fact]
    public void PlacingAndRemovingUpdatesTheGraph()
    {
        StartWithWalkersStill();
        // The tile update handler is off, so the only printed graph updates come from placing and
        // removing.
        Play.Get<RecastTileUpdateHandler>("A*").enabled = false;
        Vector3 point = PointAtGround();
        // Key p puts a Block clone at the pointed spot and updates the graph once over its
        // collider's bounds.
        string printed = Play.Do("key p", "wait 0.02");
        GameObject block = Play.Find("Block(Clone)");
        Assert.Equal(point, block.transform.position);
        Assert.Equal(new[] { "[astar] graph updated over " + block.GetComponent<Collider>().bounds }, GraphUpdates(printed));

        // The bounds are read before key r destroys the block.
        Bounds b = block.GetComponent<Collider>().bounds;
        printed = Play.Do("key r", "wait 0.02");
        Assert.True(block == null);
        Assert.Equal(new[] { "[astar] graph updated over " + b }, GraphUpdates(printed));
        // A second r, with no block left, updates nothing and leaves the Ground in place.
        Assert.DoesNotContain("[astar]", Play.Do("key r", "wait 0.02"));
        Assert.NotNull(Play.Find("Ground"));

        Play.Do("key p", "wait 0.02");
        block = Play.Find("Block(Clone)");
        // A block made into a trigger is not removed by r.
        block.GetComponent<Collider>().isTrigger = true;
        Play.Do("key r", "wait 0.02");
        Assert.True(block != null);
    }

    [Fact]
    public void ABlockAnnouncesItsOwnBoundsToTheGraphOnStartAndDestroy()
    {
        StartWithWalkersStill();
        // With the placer's own updates off, every printed update comes from the block itself.
        Play.Get<ObjectPlacer>("ObjectPlacer").issueGUOs = false;
        Vector3 point = PointAtGround();
        string printed = Play.Do("key p", "wait 0.04");
        GameObject block = Play.Find("Block(Clone)");
        Assert.Equal(new[] { "[astar] graph updated over " + block.GetComponent<Collider>().bounds }, GraphUpdates(printed));
        printed = Play.Do("key r", "wait 0.04");
        // On removal the block announces zero-size bounds at the placed point rather than its
        // collider's bounds.
        Assert.Equal(new[] { "[astar] graph updated over " + new Bounds(point, Vector3.zero) }, GraphUpdates(printed));
    }

    [Fact]
    public void PlayersFollowsItsPlayer()
    {
        Start();
        Transform players = Play.Find("Players").transform;
        Transform lead = Play.Find("Lead").transform;
        float before = Vector3.Distance(players.position, lead.position);
        Play.Do("wait 1");
        // In one second the group closes 6 units on its lead, to within 1, and turns to yaw 90.
        Assert.Equal(before - 6, Vector3.Distance(players.position, lead.position), 1);
        Assert.Equal(90, players.eulerAngles.y, 1);
    }

    [Fact]
    public void NavMeshRendererAndControlPedetrianStayQuiet()
    {
        Start();
        Vector3[] before = Play.Children(Play.Find("ControlPedetrian").transform).Select(t => t.position).ToArray();
        Play.Do("wait 1");
        // Both stay idle: SomeFunction gives an empty string, and no child of ControlPedetrian
        // moves in a second.
        Assert.Equal("", Play.Get<NavMeshRenderer>("NavMeshRenderer").SomeFunction());
        Assert.Equal(before, Play.Children(Play.Find("ControlPedetrian").transform).Select(t => t.position));
    }
}
