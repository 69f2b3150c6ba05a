/*
 * Builds the Menu and Farm scenes in code and records each scene's buttons, with the action a
 * click runs, in Buttons for Game to call. Register places both builders in Engine.Scenes.
 * Engine.Load runs a builder while loading is set and wakes the active objects only after it
 * returns, in the order they were made. Set and Add fill a component's fields by reflection from
 * name and value pairs. Farm's click actions capture locals such as buildingManager and app that
 * are assigned near the builder's end, so they work only when clicked after the builder returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// The game's two scenes, built in code as Unity's scene files would hold them: objects, tags,
/// serialized values, the inactive prefabs and each UI button's onClick.
/// </summary>
public static class Scenes
{
    /// <summary>The buttons of the scene loaded last, by name, with their onClick.</summary>
    public static readonly Dictionary<string, (GameObject button, Action onClick)> Buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>
    /// Must run before Engine.Start, which looks up the scene builder by its name here.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["Menu"] = Menu;
        Engine.Scenes["Farm"] = Farm;
    }

    static void Menu()
    {
        // Buttons holds only the current scene's entries; the old scene's objects were destroyed
        // by the load.
        Buttons.Clear();
        var app = Add<AppManager>(Make("App"));
        Button("Play", null, () => app.ChangeScene("Farm"));
        Button("Quit", null, app.Quit);
    }

    static void Farm()
    {
        Buttons.Clear();
        // Its components come last, once the objects they point at exist; it still wakes first.
        var controller = Make("GameController", tag: "GameController");
        var gridMaterial = new Material("grid");
        for (int i = 0; i < 3; i++)
        {
            var grid = Make("Grid", Make("Level " + i).transform, tag: "Grid");
            // Levels 0, 1 and 2 get grids scaled 10, 15 and 20 on x and z; show prints the grid's
            // parent, the Level object.
            grid.transform.localScale = new Vector3(10 + 5 * i, 1, 10 + 5 * i);
            Add<MeshRenderer>(grid, "material", gridMaterial);
            Add<BoxCollider>(grid, "size", new Vector3(10, 0, 10));
            Add<ToggleGrid>(grid);
        }

        var player = Make("Player");
        // The camera is a child of the player at eye height, 1.6 above its origin, so it moves and
        // yaws with the body.
        var eye = Make("Camera", player.transform, new Vector3(0, 1.6f, 0));
        var cam = Add<Camera>(eye);
        Add<CharacterController>(player);
        Add<PlayerMovement>(player, "mainCamera", cam, "normalSpeed", 5f, "sprintSpeed", 10f, "jumpPower", 10f);
        Add<GravityForCharController>(player);
        // Yaw is on the player and pitch on the camera, which is why show reads yaw from one and
        // pitch from the other; UIManager gets both.
        var looks = new[]
        {
            Add<MouseLook>(player, "axes", "X", "mouseSensativityHor", 1f, "controllerSensativityHor", 2f),
            Add<MouseLook>(eye, "axes", "Y", "mouseSensativityVert", 1f, "controllerSensativityVert", 2f),
        };
        Add<InteractionMaster>(player, "maxInteractReachDistance", 10f, "cam", cam);

        var flourSeller = Seller("Flour seller", "FlourSeller", new Vector3(0, 0, 6));
        Add<SellFlour>(flourSeller, "flourSellPrice", 50, "numberToSell", 10, "conversionText", Text("Flour seller sign", flourSeller.transform));
        var breadSeller = Seller("Bread seller", "BreadSeller", new Vector3(6, 0, 0));
        Add<SellBread>(breadSeller, "breadSellPrice", 200, "numberToSell", 10, "conversionText", Text("Bread seller sign", breadSeller.transform));
        Add<FarmUpgradeParticles>(Seller("Farm upgrader", "FarmUpgrader", new Vector3(-6, 0, 0)));

        var materialsWindow = Make("Materials window").transform;
        var materialTexts = new[] { Text("Wheat", materialsWindow), Text("Flour", materialsWindow), Text("Water", materialsWindow), Text("Bread", materialsWindow) };
        var money = Text("Money", null);
        // Declared before the buttons so the lambdas can capture them. They stay null until the
        // controller's components are added below.
        BuildingManager buildingManager = null;
        UIManager uiManager = null;
        AppManager app = null;
        var buildingWindow = Make("Building window").transform;
        var buildingButtons = new List<GameObject>();
        var prices = new List<TMP_Text>();
        foreach (var (button, type) in new[] { ("Wheat farm", "WheatFarm"), ("Flour mill", "FlourMill"), ("Well", "Well"), ("Baker", "Baker") })
        {
            buildingButtons.Add(Button(button, buildingWindow, () => buildingManager.Build(type)));
            prices.Add(Text(button + " price", buildingButtons[^1].transform));
        }
        var pauseMenu = Make("Pause menu").transform;
        Text("Paused", pauseMenu).text = "Game paused";
        Button("Resume", pauseMenu, () => uiManager.TogglePauseMenu());
        Button("Main menu", pauseMenu, () => { app.SetPauseState(false); app.ChangeScene("Menu"); });
        Button("Quit", pauseMenu, () => app.Quit());

        // Prefab assets: under an inactive object, so they never wake.
        var prefabs = Make("Prefabs");
        // Loading is set while a builder runs, so this SetActive sends nothing. With the parent
        // inactive, Load and Find skip the whole subtree.
        prefabs.SetActive(false);
        var noClip = new Material("noClip");
        var cursor = Make("Building cursor", prefabs.transform);
        cursor.layer = 2;
        Add<MeshRenderer>(cursor, "material", noClip);
        Add<BoxCollider>(cursor, "center", new Vector3(0, 1, 0), "size", new Vector3(10, 1, 10));
        Add<CollisionHandler>(cursor);
        var wheatFarm = Building(prefabs, "WheatFarm", new Vector3(30, 1, 30));
        Add<WheatProducer>(wheatFarm, "secondsPerProductionCycle", 2f, "productsPerProductionCycle", 5);
        var flourMill = Building(prefabs, "FlourMill", new Vector3(20, 8, 10));
        Add<FlourProducer>(flourMill, "secondsPerProductionCycle", 2f, "productsPerProductionCycle", 5, "ingredientsPerProductionCycle", new[] { 5 });
        // The sails sit 6 up and 5.5 toward -z from the mill's origin; show prints their z angle.
        Add<TurnWindmill>(Make("Sails", flourMill.transform, new Vector3(0, 6, -5.5f)), "speed", 2f);
        var well = Building(prefabs, "Well", new Vector3(10, 2, 10));
        Add<WaterProducer>(well, "secondsPerProductionCycle", 2f, "productsPerProductionCycle", 5);
        var baker = Building(prefabs, "Baker", new Vector3(20, 5, 20));
        Add<BreadProducer>(baker, "secondsPerProductionCycle", 2f, "productsPerProductionCycle", 5, "ingredientsPerProductionCycle", new[] { 5, 5 });

        var materials = Add<MaterialsController>(controller, "wheatNumber", materialTexts[0], "flourNumber", materialTexts[1],
            "waterNumber", materialTexts[2], "breadNumber", materialTexts[3], "moneyNumber", money);
        // Only the mill, well and baker buttons are passed, at indexes 1 to 3; the wheat farm's
        // button is not.
        var farmManager = Add<FarmManager>(controller, "flourMillButton", buildingButtons[1], "wellButton", buildingButtons[2], "bakerButton", buildingButtons[3]);
        var map = Add<MapController>(controller);
        // Set after Add because the map component is made after FarmManager. uiManager's
        // buildingManager link below is set late because the two point at each other.
        Set(farmManager, "mapController", map);
        app = Add<AppManager>(controller);
        uiManager = Add<UIManager>(controller, "materialsWindow", materialsWindow.gameObject, "buildingWindow", buildingWindow.gameObject,
            "pauseMenu", pauseMenu.gameObject, "moneyReadout", money.gameObject, "mouseLookInstances", looks);
        buildingManager = Add<BuildingManager>(controller, "buildingCursorPrefab", cursor, "wheatFarm", wheatFarm, "flourMill", flourMill,
            "well", well, "baker", baker, "cam", cam, "uiManager", uiManager, "materialsController", materials, "mapController", map,
            "wheatFarmPrice", prices[0], "flourMillPrice", prices[1], "wellPrice", prices[2], "bakerPrice", prices[3],
            "checkForBuildBounds", true, "checkForClipping", true, "noClipMaterial", noClip, "clipMaterial", new Material("clip"));
        Set(uiManager, "buildingManager", buildingManager);
    }

    static GameObject Make(string name, Transform parent = null, Vector3 position = default, string tag = "Untagged")
    {
        var o = new GameObject(name) { tag = tag };
        // The parent is set before localPosition, so the position is relative to the parent; null
        // leaves the object at the root.
        o.transform.SetParent(parent);
        o.transform.localPosition = position;
        return o;
    }

    /// <summary>Sets serialized fields as the Inspector would: name, value, name, value...</summary>
    static T Set<T>(T component, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            // The lookup uses the static type T. A misspelt name gives null, and SetValue then
            // throws NullReferenceException.
            var f = typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // Enum fields take their value as a string, so "axes", "X" becomes the enum member
            // named X. Other values are stored as given.
            f.SetValue(component, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, (string)fields[i + 1]) : fields[i + 1]);
        }
        return component;
    }

    static T Add<T>(GameObject o, params object[] fields) where T : Component, new() => Set(o.AddComponent<T>(), fields);

    static TMP_Text Text(string name, Transform parent) => Add<TMP_Text>(Make(name, parent));

    /// <summary>
    /// A button is a bare object with no component. Its entry is keyed by name, so a repeated name
    /// replaces the earlier one.
    /// </summary>
    static GameObject Button(string name, Transform parent, Action onClick)
    {
        var button = Make(name, parent);
        Buttons[name] = (button, onClick);
        return button;
    }

    /// <summary>A 2 x 3 x 2 box on the ground, with a particle system child.</summary>
    static GameObject Seller(string name, string tag, Vector3 position)
    {
        var seller = Make(name, null, position, tag);
        Add<BoxCollider>(seller, "center", new Vector3(0, 1.5f, 0), "size", new Vector3(2, 3, 2));
        Add<ParticleSystem>(Make("Particles", seller.transform));
        return seller;
    }

    /// <summary>A box of the footprint's width, height and depth, standing on the ground.</summary>
    static GameObject Building(GameObject prefabs, string name, Vector3 size)
    {
        var building = Make(name, prefabs.transform);
        // The center sits at half the height, so the Well's (10, 2, 10) box has center y 1 and its
        // bottom at 0.
        Add<BoxCollider>(building, "center", new Vector3(0, size.y / 2, 0), "size", size);
        return building;
    }
}
