// Scene "game" (RaceMenuManager loads it as "village_day"): the race. The traffic, the level with its sound
// and weather, and the in-game UI are built in GameTraffic.cs, GameLevel.cs and GameUI.cs; here the game's
// director, the camera, the scenery and the effects' prefabs (the bikes' are in CarPrefabs.cs).
using System.IO;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.StandIn;
using static Kit;

static partial class GameScene
{
    public static void Build()
    {
        // Build runs the four parts in this order, and each part creates or registers its own
        // objects.
        TrafficPrefabs();
        Level();
        InGameUI();
        World();
    }

    static void World()
    {
        var director = Obj("GameController");
        var game = director.AddComponent<GameController>();
        // The flag camera is created with false and carries the Animator that the director is
        // given.
        game.flagCamera = Obj("flagCamera", director, false);
        game.flagAnimator = game.flagCamera.AddComponent<Animator>();
        game.finishLinePrefab = Engine.NewAsset("FinishLine");
        // Label returns the Text, so its parent is the "connectionLost" object. The director gets
        // that whole object, not the label.
        game.connectionLostLabel = Label(Obj("connectionLost", director, false), "label", "CONNECTION LOST").transform.parent.gameObject;
        game.waitingOpponentGO = Obj("waitingOpponent", director, false);

        var cameraGO = Obj("Main Camera");
        // The MainCamera tag lets Camera.main find this camera.
        cameraGO.tag = "MainCamera";
        var camera = cameraGO.AddComponent<CameraController>();
        camera.enabled = false;
        camera.cam = cameraGO.AddComponent<Camera>();
        // Four camera modes, each with its own field of view, from 60 for far and back up to 70
        // for hood.
        camera.cameraSettings = new[] {
            new CameraSettings { name = "far", mode = CameraMode.FAR, fov = 60f }, new CameraSettings { name = "hood", mode = CameraMode.HOOD, fov = 70f },
            new CameraSettings { name = "interior", mode = CameraMode.INTERIOR, fov = 65f }, new CameraSettings { name = "back", mode = CameraMode.BACK, fov = 60f },
        };
        camera.skyboxGO = Obj("skybox", cameraGO);
        camera.waterDrops = Obj("waterDrops", cameraGO, false);
        camera.snowDrops = Obj("snowDrops", cameraGO, false);
        camera.lightning = Obj("lightning", cameraGO, false);
        // The shake curve rises to 0.05 at its midpoint and settles back to 0.
        camera.cameraShakeCurveX = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 0.05f), new Keyframe(1f, 0f));

        var train = Obj("Train").AddComponent<LocomotiveController>();
        train.startPos = Obj("trainStart").transform;
        // The train runs along x = −40 from z = 100 to z = 600, which is 500 units, at speed 20
        // after a delay of 1.
        train.startPos.position = new Vector3(-40f, 0f, 100f);
        train.endPos = Obj("trainEnd").transform;
        train.endPos.position = new Vector3(-40f, 0f, 600f);
        train.speed = 20f;
        train.startDelay = 1f;
        Obj("Windmill").AddComponent<Pervane>();
        Obj("Billboard").AddComponent<MeshRenderer>().gameObject.AddComponent<PanelSignal>();
        var capture = Obj("CaptureScreen").AddComponent<CaptureScreen>();
        // Screenshots go to the platform's persistent data folder under the name "screenshot", and
        // capture does not start on play.
        capture.savePath = Application.persistentDataPath;
        capture.fileName = "screenshot";
        capture.startOnPlay = false;
        PlayerCar();
        Prefabs();
    }

    /// <summary>The keyboard car prototype on its own part of the road.</summary>
    static void PlayerCar()
    {
        var go = Obj("PlayerCar");
        // The prototype sits at x = 12, with targets 1.2 ahead of and behind its centre.
        go.transform.position = new Vector3(12f, 0f, 0f);
        var car = go.AddComponent<PlayerCar>();
        car.frontTarget = Obj("frontTarget").transform;
        car.frontTarget.position = new Vector3(12f, 0f, 1.2f);
        car.rearTarget = Obj("rearTarget").transform;
        car.rearTarget.position = new Vector3(12f, 0f, -1.2f);
        foreach (var wheel in new[] { "frontLeftWheel", "frontRightWheel", "rearLeftWheel", "rearRightWheel" })
            typeof(PlayerCar).GetField(wheel).SetValue(car, Obj(wheel, go).transform);
        // The front wheels double as the left-front and right-front wheel transforms.
        car.LFWheelTransform = car.frontLeftWheel;
        car.RFWheelTransform = car.frontRightWheel;
    }

    static void Prefabs()
    {
        // Registers the bikes, tires and decal before the effect prefabs.
        CarPrefabs.Register();
        foreach (var path in new[] { "Effects/muzzle", "Particles/crashParticle", "Particles/Sparkles" })
            Resources.Register(path, Engine.NewAsset(Path.GetFileName(path)).AddComponent<ParticleSystem>().gameObject);
        var exhaust = Engine.NewAsset("exhaust").AddComponent<ExhaustController>();
        exhaust.fire = Obj("fire", exhaust.gameObject).AddComponent<ParticleSystem>();
        Resources.Register("Effects/exhaust", exhaust.gameObject);
        var rider = Engine.NewAsset("Rider");
        rider.AddComponent<BipedIK>();
        // The rider prefab carries BipedIK, and its RiderController is given the "pelvis" child as
        // its pelvis.
        rider.AddComponent<RiderController>().riderPelvis = Obj("pelvis", rider).transform;
        Resources.Register("Driver/Rider", rider);
    }
}
