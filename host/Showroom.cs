// Scene "showroom": the catalogue's bikes in a list, the chosen one on the stage with its stats, getting it
// with blueprints, and the view mode that hides the UI while the camera moves to the bike. The car
// catalogue and the player's data come from the main menu's persistent controllers.
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Kit;

static class Showroom
{
    /// <summary>
    /// Builds the showroom: a stage that CarPrefabs.Renderer fills, two camera poses, the
    /// ShowRoomManager with its canvas, and the car list item prefab.
    /// </summary>
    public static void Build()
    {
        var stage = Obj("CarContainer");
        CarPrefabs.Renderer(stage);
        // This scene gets its own InventoryController object.
        Obj("InventoryController").AddComponent<InventoryController>();

        var views = Obj("cameraViews");
        var cars = Obj("cars", views).transform;
        cars.localPosition = new Vector3(3.5f, 1.6f, -4f);
        cars.localEulerAngles = new Vector3(12f, 320f, 0f);
        var view = Obj("view", views).transform;
        view.localPosition = new Vector3(0f, 1f, -2.5f);
        view.localEulerAngles = new Vector3(5f, 0f, 0f);
        var cameraGO = Obj("Main Camera");
        cameraGO.tag = "MainCamera";
        cameraGO.AddComponent<Camera>();
        // The camera starts at the cars pose, the first entry of views, by copying both its
        // position and its angles.
        cameraGO.transform.localPosition = cars.localPosition;
        cameraGO.transform.localEulerAngles = cars.localEulerAngles;
        var camera = cameraGO.AddComponent<GarageCameraController>();
        // The order is cars first, then view, the same order as CameraType's CARS and VIEW.
        camera.views = new[] { cars, view };

        var room = Obj("ShowRoomManager").AddComponent<ShowRoomManager>();
        room.cameraController = camera;
        room.CarContainer = stage.transform;
        var canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        room.TopMenu = Obj("TopMenu", canvas);
        Label(room.TopMenu, "title", "SHOWROOM");
        room.CarList = Obj("CarList", canvas);
        room.CarListContianer = Obj("list", room.CarList);
        // The stage area is a button, so a click on it calls CarAreaClicked.
        room.CarArea = Btn(canvas, "CarArea", null, room.CarAreaClicked).gameObject;
        // The chained assignment stores the panel on the manager and keeps a local name for
        // filling it.
        var props = room.CarProperties = Obj("CarProperties", canvas);
        room.Name = Label(props, "Name");
        room.Class = Picture(props, "Class");
        room.Stars = Stars(props);
        room.PR = Label(props, "PR");
        room.MaxSpeed = Label(props, "MaxSpeed");
        room.Acceleration = Label(props, "Acceleration");
        room.Nitro = Label(props, "Nitro");
        // The price label and the draw labels are children of their buttons, so hiding a button
        // hides its labels too.
        room.BuyButton = Btn(canvas, "BuyButton", null, room.BuyButtonClicked).gameObject;
        room.Price = Label(room.BuyButton, "price");
        room.GetButton = Btn(canvas, "GetButton", null, room.GetButtonClicked).gameObject;
        room.Draws = Label(room.GetButton, "draws");
        room.DrawCount = Label(room.GetButton, "count");
        Btn(canvas, "back", "BACK", room.BackButtonClicked);

        // The list item prefab is an asset like the card prefabs, with a name, a PRank/value
        // label, a class, a RawImage for the car and stars.
        room.CarPrefab = Engine.NewAsset("CarItem");
        room.CarPrefab.AddComponent<RectTransform>();
        room.CarPrefab.AddComponent<Image>();
        room.CarPrefab.AddComponent<Button>();
        Label(room.CarPrefab, "Name");
        Label(Obj("PRank", room.CarPrefab), "value");
        Picture(room.CarPrefab, "Class");
        Obj("Car", room.CarPrefab).AddComponent<RawImage>();
        Stars(Obj("Bottom", room.CarPrefab));
        // The SELECTED label starts inactive.
        Label(room.CarPrefab, "Selection", "SELECTED").gameObject.SetActive(false);
    }

    /// <summary>
    /// Makes six pictures named Star1 to Star6, capitalised and 1-based, under a new Stars child
    /// and returns that child.
    /// </summary>
    static GameObject Stars(GameObject parent)
    {
        var stars = Obj("Stars", parent);
        for (int i = 1; i <= 6; i++) Picture(stars, "Star" + i);
        return stars;
    }
}
