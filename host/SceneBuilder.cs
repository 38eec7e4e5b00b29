// The host's part of the Unity player: builds the scene as Unity would load it. Every [SerializeField] or public
// field of a component that is still null gets a GameObject of its own holding that component, wired the same way in
// turn; asset fields get blank assets, an array one element, hint_sprite one sprite per HintType, an AnimationCurve a
// straight 0-1 curve.
using System.Reflection;
using UnityEngine;

public static class SceneBuilder
{
    const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameController Build()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        GameController game = new GameObject("GameController").AddComponent<GameController>();
        Wire(game);
        HostScreen.Field<Player>(game, "player").transform.SetParent(HostScreen.Field<Transform>(game, "environment"));
        // The scene keeps the loading panel hidden until the game shows it.
        HostScreen.Field<CanvasGroup>(game, "loadingPanel").gameObject.SetActive(false);
        return game;
    }

    static void Wire(Component component)
    {
        for (System.Type type = component.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(InstanceFields))
            {
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && IsMissing(field.GetValue(component)))
                {
                    field.SetValue(component, Make(field.FieldType, field.Name));
                }
            }
        }
    }

    static bool IsMissing(object value)
    {
        return value == null || (value is Object o && o == null);
    }

    static object Make(System.Type type, string name)
    {
        if (type == typeof(Sprite[]) && name == "hint_sprite")
        {
            string[] hints = System.Enum.GetNames(typeof(GameController.HintType));
            var sprites = new Sprite[hints.Length];
            for (int i = 0; i < hints.Length; i++)
            {
                sprites[i] = (Sprite)Make(typeof(Sprite), hints[i]);
            }
            return sprites;
        }
        if (type.IsArray)
        {
            System.Array array = System.Array.CreateInstance(type.GetElementType(), 1);
            array.SetValue(Make(type.GetElementType(), name), 0);
            return array;
        }
        if (type == typeof(AnimationCurve))
        {
            return AnimationCurve.Linear(0, 0, 1, 1);
        }
        if (type == typeof(GameObject))
        {
            return new GameObject(name);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component component = new GameObject(name).AddComponent(type);
            Wire(component);
            return component;
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            var asset = (Object)System.Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        return null;
    }
}
