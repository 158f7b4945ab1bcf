// The bikes' prefabs behind "Cars/<model>", their tires "Tires/<folder>/model" and the decal
// "Decals/flames/decal", for every scene that shows a bike; and the thumbnail renderer of the car lists.
using UnityEngine;
using UnityEngine.StandIn;
using static Kit;

static class CarPrefabs
{
    /// <summary>
    /// Folder names for the tire prefabs: Register builds one tire per entry and registers it at
    /// "Tires/&lt;name&gt;/model", so a name added here becomes a loadable path.
    /// </summary>
    public static readonly string[] Tires = { "street", "offroad" };

    public static void Register()
    {
        // Each model gets its own prefab from Car, registered at "Cars/<model>". Register is
        // called both from Renderer and from GameScene.Prefabs, so these paths can be registered
        // more than once, and Resources.Register decides what a repeat does.
        foreach (var model in new[] { "scooter_50", "enduro_250", "sport_600" }) Resources.Register("Cars/" + model, Car(model));
        foreach (var folder in Tires)
        {
            // Every tire asset is named "model". It holds an empty child named after its folder,
            // and an "orbit" child that carries the "rim" and "blur" renderers.
            var tire = Engine.NewAsset("model");
            Obj(folder, tire);
            var orbit = Obj("orbit", tire);
            Obj("rim", orbit).AddComponent<MeshRenderer>();
            Obj("blur", orbit).AddComponent<MeshRenderer>();
            Resources.Register("Tires/" + folder + "/model", tire);
        }
        // A single 256×256 texture named "decal" serves as the only decal, "flames".
        Resources.Register("Decals/flames/decal", new Texture2D(256, 256) { name = "decal" });
    }

    /// <summary>
    /// CarRenderController with its own stage far below the scene, a render camera that only renders
    /// on request, and the garage's car container that it hides while rendering (a blank one if none).
    /// </summary>
    public static CarRenderController Renderer(GameObject garageCarContainer = null)
    {
        // Registering first puts the Cars/ and Tires/ paths in place before the controller object
        // exists.
        Register();
        var render = Obj("CarRenderController").AddComponent<CarRenderController>();
        // Sets the stage 100 units below the world origin, under the scene's objects.
        render.transform.position = new Vector3(0f, -100f, 0f);
        render.carContainer = Obj("carContainer", render.gameObject).transform;
        render.renderCam = Obj("renderCam", render.gameObject).AddComponent<Camera>();
        // The offset (3, 1.2, −3) with a yaw of −45° points the camera back at the stage origin.
        // The direction from (x 3, z −3) to (0, 0) is (−3, +3), which is a heading of −45°. The
        // 10° pitch tilts it slightly down.
        render.renderCam.transform.localPosition = new Vector3(3f, 1.2f, -3f);
        render.renderCam.transform.localEulerAngles = new Vector3(10f, -45f, 0f);
        // With the Camera component disabled, nothing is drawn each frame; the controller renders
        // on request.
        render.renderCam.enabled = false;
        if (garageCarContainer != null) render.garageCarContainer = garageCarContainer;
        return render;
    }

    /// <summary>
    /// The shader is looked up by name, and Shader.Find gives null when no shader has that name.
    /// </summary>
    static Material Paint(string name, string shader) { return new Material { name = name, shader = Shader.Find(shader) }; }

    /// <summary>A bike with the parts CarController drives: axles with wheel containers, body, steering, pivots, lights, exhaust.</summary>
    static GameObject Car(string model)
    {
        var go = Engine.NewAsset(model);
        var car = go.AddComponent<CarController>();
        go.AddComponent<BoxCollider>();
        go.AddComponent<Rigidbody>();
        car.model = model;
        car.bodyShader = Shader.Find("Car/Body");
        car.bodyWithDecalShader = Shader.Find("Car/BodyDecal");
        var body = Obj("body", go);
        // The renderer's material slots are, in order, body, color and tire. The first two use the
        // body shader and the third uses the tire shader.
        body.AddComponent<MeshRenderer>().sharedMaterials = new[] { Paint("body", "Car/Body"), Paint("color", "Car/Body"), Paint("tire", "Car/Tire") };
        car.bodyTransform = body.transform;
        car.steeringTransform = Obj("steering", body).transform;
        // The hand IK targets sit under steering, so they follow its rotation as the bars turn.
        Obj("rightHandIK", car.steeringTransform.gameObject);
        Obj("leftHandIK", car.steeringTransform.gameObject);
        foreach (var pivot in new[] { "spineIK", "lookIK", "rightFootIK", "leftFootIK", "pelvisPos" }) Obj(pivot, body);
        // Unlike their siblings, interior, stoplight and glows are created with false.
        car.interiorContainer = Obj("interior", body, false).transform;
        car.exteriorContainer = Obj("exterior", body).transform;
        car.shadowTransform = Obj("shadow", go).transform;
        car.headlight = Obj("headlight", body);
        car.stoplight = Obj("stoplight", body, false);
        car.glows = Obj("glows", body, false);
        car.mirrors = Obj("mirrors", body);
        car.camPivot = Obj("camPivot", body).transform;
        // The camera pivot sits 1.2 up and slightly forward, and the head pivot sits 1.45 up over
        // the body's origin.
        car.camPivot.localPosition = new Vector3(0f, 1.2f, 0.1f);
        car.headPivot = Obj("headPivot", body).transform;
        car.headPivot.localPosition = new Vector3(0f, 1.45f, 0f);
        car.frontAxle = Obj("frontAxle", go).transform;
        // Axles at z = +0.7 and −0.7 give a 1.4-unit wheelbase centred on the bike.
        car.frontAxle.localPosition = new Vector3(0f, 0f, 0.7f);
        car.rearAxle = Obj("rearAxle", go).transform;
        car.rearAxle.localPosition = new Vector3(0f, 0f, -0.7f);
        car.wheelContainers = new[] { Obj("wheel", car.frontAxle.gameObject).transform, Obj("wheel", car.rearAxle.gameObject).transform };
        // Both wheel containers share the same height of 0.323 above their axle.
        foreach (var wheel in car.wheelContainers) wheel.localPosition = new Vector3(0f, 0.323f, 0f);
        car.muzzleContainers = new[] { Obj("muzzle", go).transform };
        // The single muzzle sits at the right rear, 0.9 behind the origin.
        car.muzzleContainers[0].localPosition = new Vector3(0.15f, 0.4f, -0.9f);
        // The CarController stays disabled on the prefab until something enables it.
        car.enabled = false;
        return go;
    }
}
