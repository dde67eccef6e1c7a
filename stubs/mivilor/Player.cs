// Stand-in for the Unity player (mivilor.exe), not the real one: it loads the main scene, as the
// scene file would, and runs the player loop until Application.Quit().
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleSQL;
using UI.Tables;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    public static void Main()
    {
        Debug.Log("Break Pro " + Application.version + " starting, data in " + Application.persistentDataPath);
        MainScene.Load();
        PlayerLoop.Run();
    }
}

public static class MainScene
{
    static readonly Dictionary<Type, Component> scene = new Dictionary<Type, Component>();

    // Creates the GameObjects, puts the components on them and joins them; they start on the next frame.
    public static void Load()
    {
        PlayerLoop.Clear();
        scene.Clear();

        var userDb = Add<SimpleSQLManager>();
        userDb.fileName = "user.db";
        userDb.schema = (TextAsset)Resources.Load("user_db");
        var companyDb = Add<SimpleSQLManager>();
        companyDb.fileName = "company.db";
        Add<dbUser>().dbManager = userDb;
        Add<dbSrt>().dbManager = userDb;
        Add<dbCompany>().dbManager = companyDb;
        var menu = Add<MenuHandler>();
        foreach (var type in typeof(MenuHandler).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour)) && !scene.ContainsKey(t) && t != typeof(validator)))
            Add(type);
        Fill(menu);

        var stats = Get<statistics>();
        stats.lrStatistics = menu.lrStatistics;
        for (int i = 0; i < 52; i++)
        {
            Child<Image>(menu.lrStatistics, "Bar (" + i + ")");
            Child<Text>(menu.lrStatistics, "BarLabel (" + i + ")");
        }
        foreach (var n in new[] { "labStat1", "labStat2", "labStat3", "labStat4", "txtStatDays", "txtStatAvg", "txtStatTotal" })
            Child<Text>(menu.lrStatistics, n);
        stats.goDepartmentL = ListItem();
        stats.goDepartmentR = ListItem();
        var depts = Get<departments>();
        depts.transform.parent = menu.lrDepartment.transform;
        depts.goDepartment = ListItem();
        Get<start_now>().transform.parent = menu.lrTiming.transform;

        var set = Get<settings>();
        Fill(set);
        foreach (var field in new[] { set.txtTimingOwn1, set.txtTimingOwn2, set.txtTimingOwn3, set.txtTimingOwn4, set.txtTimingOwn5, set.txtTimingOwn6, set.txtTimingOwn7, set.txtTimingOwn8, set.txtTimingBegin, set.txtTimingEnd })
        {
            var v = new GameObject("validator").AddComponent<validator>();
            v.ifTextField = field;
            v.txtTime = field.textComponent;
            v.objSettings = set;
            set.objValidator = set.objValidator ?? v;
        }

        for (int i = 1; i <= 15; i++)
        {
            Join(Get<settingsOwnGroups>(), "tglGroup" + i, set, "tglRandomGroup" + i);
            if (i <= 8)
                Join(Get<SettingOwnTimes>(), "tglOwnTime" + i, set, "tglTimingOwn" + i);
        }
        Fill(Get<upgrade>());
        Get<upgrade>().goUpdateIcon.SetActive(false);

        Get<btnSync>().gameObject.AddComponent<Toggle>();
        Get<buttonTextChanger>().gameObject.AddComponent<Toggle>();
        Get<toggleHider>().gameObject.AddComponent<Image>();
        Get<TableLayoutExampleController>().Examples.AddRange(new[] { Add<TableLayout>(), Add<TableLayout>() });

        foreach (var c in scene.Values.ToArray())
            Fill(c);
    }

    static T Add<T>() where T : Component
    {
        return (T)Add(typeof(T));
    }

    static Component Add(Type type)
    {
        var c = new GameObject(type.Name).AddComponent(type);
        if (!scene.ContainsKey(type))
            scene[type] = c;
        return c;
    }

    // The field of one component that shows the same control as the other's.
    static void Join(Component c, string field, Component source, string sourceField)
    {
        c.GetType().GetField(field).SetValue(c, source.GetType().GetField(sourceField).GetValue(source));
    }

    public static T Get<T>() where T : Component
    {
        return (T)scene[typeof(T)];
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    // A department list entry, as the prefab has it: an inactive Toggle with a child Text named Label.
    static GameObject ListItem()
    {
        var item = new GameObject("Department");
        item.AddComponent<Toggle>();
        Child<Text>(item, "Label");
        item.SetActive(false);
        return item;
    }

    // The serialized fields that the scene leaves to the generic rule: a fresh object under the
    // component for an engine or UI field, the scene's one component of that type for a script's.
    static void Fill(Component c)
    {
        foreach (var field in c.GetType().GetFields())
        {
            var type = field.FieldType;
            // A field that already holds a value keeps it, and every empty GameObject, Transform,
            // Sprite or component field gets an object, whereas in a Unity scene a reference left
            // unassigned stays null and code that uses it throws.
            if (field.GetValue(c) != null)
                continue;
            object value = null;
            if (type == typeof(GameObject))
                value = Child(c.gameObject, field.Name);
            else if (typeof(Transform).IsAssignableFrom(type))
                value = Child(c.gameObject, field.Name).transform;
            else if (type == typeof(Sprite))
                value = new Sprite { name = field.Name };
            else if (!typeof(Component).IsAssignableFrom(type))
                continue;
            else if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
                value = Child(c.gameObject, field.Name).AddComponent(type);
            else
                value = scene.ContainsKey(type) ? scene[type] : Add(type);
            if (value is InputField input)
                input.textComponent = Child<Text>(input.gameObject, "Text");
            field.SetValue(c, value);
        }
    }
}
