// Scene "game", continued: the traffic controllers that GameController instantiates (General/...) and the AI
// cars they pool (Traffic/<model>): three traffic models, the police car and the racers' bikes.
using UnityEngine;
using UnityEngine.StandIn;
using static Kit;

static partial class GameScene
{
    static void TrafficPrefabs()
    {
        string[] models = { "sedan", "truck", "sportcar" };
        var traffic = Engine.NewAsset("TrafficController").AddComponent<TrafficController>();
        traffic.enabled = false;
        traffic.trafficModels = models;
        Resources.Register("General/TrafficController", traffic.gameObject);
        // Online, a disabled TrafficController beside it gives the road's geometry.
        var online = Engine.NewAsset("MultiPlayerTrafficController");
        online.AddComponent<TrafficController>().enabled = false;
        var multiplayer = online.AddComponent<MultiPlayerTrafficController>();
        multiplayer.enabled = false;
        multiplayer.trafficModels = models;
        Resources.Register("General/MultiPlayerTrafficController", online);
        AICar("sedan", AIType.TRAFFIC, 50f, 110f, 2.2f, 0.9f);
        AICar("truck", AIType.TRAFFIC, 40f, 80f, 4f, 1.2f);
        AICar("sportcar", AIType.SPORT, 80f, 150f, 2.1f, 0.9f);
        AICar("police", AIType.POLICE, 100f, 200f, 2.3f, 0.9f);
        AICar("sport_600", AIType.RACER, 100f, 160f, 1.05f, 0.4f);
        AICar("enduro_250", AIType.RACER, 80f, 130f, 1.05f, 0.4f);
    }

    /// <summary>An AI car with a painted body and wheel and a stop light; its blinkers, siren and shadow are wired blank.</summary>
    static void AICar(string model, AIType type, float minSpeed, float maxSpeed, float halfLength, float halfWidth)
    {
        var go = Engine.NewAsset(model);
        var ai = go.AddComponent<AIController>();
        ai.type = type;
        ai.hornType = AudioType.HIT;
        ai.minSpeed = minSpeed;
        ai.maxSpeed = maxSpeed;
        ai.halfLength = halfLength;
        ai.halfWidth = halfWidth;
        ai.availableColors = new[] { Color.white, Color.black, new Color(0.2f, 0.3f, 0.8f) };
        var body = Obj("body", go);
        var wheel = Obj("wheel", body);
        var stop = Obj("stoplight", body);
        ai.renderers = new[] { Part(body, "body"), Part(wheel, "wheel") };
        Part(stop, "stoplight");
        ai.tireTransforms = new[] { wheel.transform };
        ai.stopLights = new[] { stop };
        Resources.Register("Traffic/" + model, go);
    }

    static MeshRenderer Part(GameObject go, string material)
    {
        var renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material { name = material };
        return renderer;
    }
}
