/*
 * Reuses cubes by type. Pop takes an inactive pooled cube or instantiates a Resources prefab, and
 * Push deactivates a cube and stores it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CubeObjectPool
{
    static List<Cube> pool = new List<Cube>();

    public static T Pop<T>() where T : Cube
    {
        // A scene reload destroys pooled cubes; those are dropped.
        pool.RemoveAll(c => c == null);

        // "is T" matches subclasses too, so Pop<Cube> may return a Block or a Player.
        T cube = (T)pool.Find(c => c is T);
        if (cube != null)
        {
            pool.Remove(cube);
        }
        else
        {
            // The prefab is loaded from Resources under the type's name, such as "Block"; parent
            // and position are left to the caller.
            cube = Object.Instantiate(Resources.Load<T>(typeof(T).Name));
        }

        cube.gameObject.SetActive(true);
        return cube;
    }

    public static void Push(Cube cube)
    {
        cube.gameObject.SetActive(false);
        pool.Add(cube);
    }
}
