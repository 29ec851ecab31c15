/*
 * Static geometry and hierarchy helpers: one finds where two lines cross in the XZ plane, one
 * projects a point onto a line, and three overloads destroy every child of an object, the last
 * choosing immediate or end-of-frame destruction.
 */
using UnityEngine;

public class BRIDAVAN_Utils : MonoBehaviour
{
    public static Vector3 PuntoInterseccion(Vector3 puntoRecta1, Vector3 direccionRecta1, Vector3 puntoRecta2, Vector3 direccionRecta2)
    {
        if (direccionRecta1.z == 0)
        {
            Vector3 tempPunto = puntoRecta1;
            Vector3 tempDireccion = direccionRecta1;
            puntoRecta1 = puntoRecta2;
            direccionRecta1 = direccionRecta2;
            puntoRecta2 = tempPunto;
            direccionRecta2 = tempDireccion;
        }

        double x1 = puntoRecta1.x, y1 = puntoRecta1.z;
        double dx1 = direccionRecta1.x, dy1 = direccionRecta1.z;

        double x2 = puntoRecta2.x, y2 = puntoRecta2.z;
        double dx2 = direccionRecta2.x, dy2 = direccionRecta2.z;

        double k2 = (x2 - x1 - (y2 - y1) * (dx1 / dy1)) / ((dx1 / dy1) * dy2 - dx2);
        double k1 = (y2 - y1 + dy2 * k2) / dy1;

        return puntoRecta1 + direccionRecta1 * (float)k1;
    }

    public static Vector3 PuntoMasProximoARecta(Vector3 puntoRecta1, Vector3 puntoRecta2, Vector3 puntoAnalisis)
    {
        Vector3 AB = puntoRecta1 - puntoRecta2;
        Vector3 AC = puntoAnalisis - puntoRecta2;

        // t is AC·AB divided by |AB|², and it is not clamped, so the point can fall beyond either
        // end. Example: AB = (2,0,0) and AC = (1,5,0) give t = 0.5.
        float t = (AC.x * AB.x + AC.y * AB.y + AC.z * AB.z) * (1f / (AB.x * AB.x + AB.y * AB.y + AB.z * AB.z));

        return puntoRecta2 + AB * t;
    }

    public static void DestroyAllMyChilds(GameObject obj)
    {
        // Children are collected before any is destroyed because DestroyImmediate drops each child
        // from the hierarchy at once, which would shift later GetChild indices.
        Transform[] childObjs = new Transform[obj.transform.childCount];

        for (int i = 0; i < childObjs.Length; i++)
        {
            childObjs[i] = obj.transform.GetChild(i);
        }

        for (int i = 0; i < childObjs.Length; i++)
        {
            DestroyImmediate(childObjs[i].gameObject);
        }

    }

    public static void DestroyAllMyChilds(Transform obj)
    {
        Transform[] childObjs = new Transform[obj.childCount];

        for (int i = 0; i < childObjs.Length; i++)
        {
            childObjs[i] = obj.GetChild(i);
        }

        for (int i = 0; i < childObjs.Length; i++)
        {
            DestroyImmediate(childObjs[i].gameObject);
        }

    }

    public static void DestroyAllMyChilds(Transform obj, bool inmediately)
    {
        Transform[] childObjs = new Transform[obj.childCount];

        for (int i = 0; i < childObjs.Length; i++)
        {
            childObjs[i] = obj.GetChild(i);
        }

        for (int i = 0; i < childObjs.Length; i++)
        {
            if (inmediately)
            {
                DestroyImmediate(childObjs[i].gameObject);
            }
            else
            {
                // Destroy is deferred to the end of the frame, so these children still count under
                // obj until then.
                Destroy(childObjs[i].gameObject);
            }

        }

    }
}
