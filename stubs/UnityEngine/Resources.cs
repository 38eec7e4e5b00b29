// Stand-in for Unity's Resources: there are no assets, so Load gives a blank placeholder, the same one each time for a
// path: for a component type an inactive GameObject named path holding it, else a blank object so named.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, System.Type), Object> loaded = new Dictionary<(string, System.Type), Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue((path, typeof(T)), out Object asset))
            {
                if (typeof(Component).IsAssignableFrom(typeof(T)))
                {
                    var go = new GameObject(path);
                    go.isAsset = true;
                    go.activeSelf = false;
                    asset = go.AddComponent(typeof(T));
                }
                else
                {
                    asset = (Object)System.Activator.CreateInstance(typeof(T), true);
                    asset.name = path;
                }
                loaded[(path, typeof(T))] = asset;
            }
            return (T)asset;
        }
    }
}
