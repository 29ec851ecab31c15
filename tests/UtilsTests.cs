using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Job 24: BRIDAVAN_Utils' library calls.</summary>
    public class UtilsTests
    {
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
            Near(new Vector3(1, 1, 0), BRIDAVAN_Utils.PuntoMasProximoARecta(a, b, new Vector3(0, 2, 5)));
            // The line is not clamped to the segment.
            Near(new Vector3(-3, -3, 0), BRIDAVAN_Utils.PuntoMasProximoARecta(a, b, new Vector3(-3, -3, 1)));
        }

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

            BRIDAVAN_Utils.DestroyAllMyChilds(first.gameObject);
            BRIDAVAN_Utils.DestroyAllMyChilds(second);
            Assert.Equal(0, first.childCount);
            Assert.Equal(0, second.childCount);

            // Not immediately: the children stay until the end of the frame.
            BRIDAVAN_Utils.DestroyAllMyChilds(third, false);
            Assert.Equal(3, third.childCount);
            Assert.True(child != null);
            UnityEngine.Engine.Run(1);
            Assert.Equal(0, third.childCount);
            Assert.True(child == null);
            Assert.True(third != null);
        }
    }
}
