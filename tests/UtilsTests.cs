/*
 * These tests check library calls that no script in the scene makes: line crossing and
 * nearest-point geometry, child destruction, the world-position markers manager and the enemy
 * spawner's forced spawn and clear. Each scene test builds a Play and drives frames through its
 * Run commands. Objects that the code under test adds or removes are counted as children of a
 * canvas or of the spawner.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Job 24: the library calls no script makes: BRIDAVAN_Utils, the markers manager and the enemy spawner's.</summary>
    public class UtilsTests
    {
        /// <summary>
        /// Compares by the length of the difference, so float rounding below 1e-4 passes, and the
        /// message shows both vectors.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual) =>
            Assert.True((expected - actual).magnitude < 1e-4f, $"expected {expected}, got {actual}");

        [Fact]
        public void CrossingLinesMeetInTheXZPlane()
        {
            // Y is ignored in the solve and follows line 1: k = 2 along (1, 2, 1) from (0, 5, 0).
            Near(new Vector3(2, 9, 2), BRIDAVAN_Utils.PuntoInterseccion(new Vector3(0, 5, 0), new Vector3(1, 2, 1), new Vector3(4, 0, 0), new Vector3(-1, 0, 1)));
            // Line 1 with no z direction: the lines are swapped, the crossing is the same.
            Near(new Vector3(5, 0, 3), BRIDAVAN_Utils.PuntoInterseccion(new Vector3(0, 0, 3), new Vector3(1, 0, 0), new Vector3(5, 0, 0), new Vector3(0, 0, 1)));
        }

        [Fact]
        public void NearestPointOnTheLine()
        {
            Vector3 a = new Vector3(0, 0, 0), b = new Vector3(2, 2, 0);
            // Projection onto direction (2, 2, 0): t = (0*2 + 2*2) / 8 = 0.5, so the point is (1,
            // 1, 0); the query's z of 5 lies off the line and drops out.
            Near(new Vector3(1, 1, 0), BRIDAVAN_Utils.PuntoMasProximoARecta(a, b, new Vector3(0, 2, 5)));
            // The line is not clamped to the segment.
            Near(new Vector3(-3, -3, 0), BRIDAVAN_Utils.PuntoMasProximoARecta(a, b, new Vector3(-3, -3, 1)));
        }

        /// <summary>
        /// Builds a parent holding the given number of fresh children; passing false to SetParent
        /// keeps each child's local values as they were made.
        /// </summary>
        static Transform Parent(int children)
        {
            Transform parent = new GameObject("Parent").transform;
            for (int i = 0; i < children; i++) new GameObject("Child" + i).transform.SetParent(parent, false);
            return parent;
        }

        [Fact]
        public void DestroyAllMyChilds()
        {
            new Play(0);
            Transform first = Parent(3), second = Parent(2), third = Parent(3);
            GameObject child = third.GetChild(0).gameObject;

            // Both the GameObject and the Transform overloads are used; by default removal is
            // immediate, so the counts are zero before any frame runs.
            BRIDAVAN_Utils.DestroyAllMyChilds(first.gameObject);
            BRIDAVAN_Utils.DestroyAllMyChilds(second);
            Assert.Equal(0, first.childCount);
            Assert.Equal(0, second.childCount);

            // Not immediately: the children stay until the end of the frame.
            BRIDAVAN_Utils.DestroyAllMyChilds(third, false);
            Assert.Equal(3, third.childCount);
            Assert.True(child != null);
            // Advancing one frame lets the deferred destroys happen; the parent itself must
            // survive.
            UnityEngine.Engine.Run(1);
            Assert.Equal(0, third.childCount);
            Assert.True(child == null);
            Assert.True(third != null);
        }

        [Fact]
        public void MarkersFollowAndFaceTheCameraAndGoWithTheirTarget()
        {
            Play play = new Play(1);
            // Holding Space for 1.2 is done before the scene objects are looked up.
            play.Run("hold Space 1.2");
            var markers = GameObject.Find("WorldPositionMarkers").GetComponent<S_UI_WorldPositionMarkersManager>();
            Transform camera = Camera.main.transform;
            Transform kept = new GameObject("Beacon").transform, gone = new GameObject("Wreck").transform;
            kept.position = camera.position + new Vector3(0, 0, 20);
            gone.position = camera.position + new Vector3(5, 0, 0);

            // The duplicate and the null add nothing: four calls leave two markers.
            markers.AddMarker(kept);
            markers.AddMarker(kept);
            markers.AddMarker(gone);
            markers.AddMarker(null);
            Transform canvas = GameObject.Find("WorldMarkerCanvas").transform;
            Assert.Equal(2, canvas.childCount);

            // The target moves after it was added, so the check after one wait shows the marker
            // follows each update rather than keeping its first place.
            kept.position += new Vector3(3, 0, 0);
            play.Run("wait 0.1");
            Transform marker = canvas.GetChild(0);
            Assert.Equal("PositionMarker(Clone)", marker.name);
            Near(kept.position, marker.position);
            Near((kept.position - camera.position).normalized, marker.forward);
            // Scale is distance / 10; for a target 20 ahead and 3 aside, the distance is about
            // 20.22 and the scale is about 2.02.
            Assert.Equal((camera.position - kept.position).magnitude / 10, marker.localScale.x, 3);

            // Removed, or its target destroyed: the marker goes too.
            Object.Destroy(gone.gameObject);
            // Both ways out are covered: a destroyed target and an explicit RemoveMarker.
            markers.RemoveMarker(kept);
            play.Run("wait 0.1");
            Assert.Equal(0, canvas.childCount);
        }

        [Fact]
        public void ForceSpawnUpToTheCapThenClearAllEnemies()
        {
            Play play = new Play(1);
            play.Run("hold Space 1.2");
            string inspected = play.Run("inspect EnemySpawner");
            // The cap is read from the inspect output: the first line naming maxEnemiesAlive, with
            // the text after its colon trimmed.
            int cap = int.Parse(inspected.Split('\n').First(l => l.Contains("maxEnemiesAlive:")).Split(':')[1].Trim());
            var spawner = S_GeneralControl.instance.enemySpawner;
            // Two calls past the cap show that ForceSpawn adds nothing once the cap is reached.
            for (int i = 0; i < cap + 2; i++) spawner.ForceSpawn();
            Assert.Equal(cap, spawner.transform.childCount);
            // Each one near the player, within the spawner's reach, at the player's height and out of view.
            Vector3 player = GameObject.FindGameObjectWithTag("Player").transform.position;
            foreach (Transform enemy in spawner.transform)
            {
                Assert.NotNull(enemy.GetComponent<M_Voidmite>());
                Assert.True((enemy.position - player).magnitude <= 25.01f, "spawned at " + enemy.position);
                Assert.Equal(player.y, enemy.position.y, 3);
                Vector3 view = Camera.main.WorldToViewportPoint(enemy.position);
                // A point counts as in view only inside the 0..1 viewport square and in front of
                // the camera (z > 0).
                Assert.False(view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1 && view.z > 0, "in view at " + enemy.position);
            }

            spawner.ClearAllEnemies();
            // Clearing is checked after a wait, so removal may happen at frame end; a spawn
            // afterwards shows the count starts again from zero.
            play.Run("wait 0.1");
            Assert.Equal(0, spawner.transform.childCount);
            spawner.ForceSpawn();
            Assert.Equal(1, spawner.transform.childCount);
        }
    }
}
