// Scene "tirestudio": the dev tool that shows each tire model at carPos in turn (RightArrow: the next one)
// and saves the shown tire's icon (Space) into the project's tire folder, which is made here as the project
// would hold it.
using System.IO;
using UnityEngine;
using static Kit;

static class TireStudioScene
{
    public static void Build()
    {
        CarPrefabs.Register();
        foreach (var folder in CarPrefabs.Tires) Directory.CreateDirectory("Assets/Resources/Tires/" + folder);
        Obj("carPos");
        var cameraGO = Obj("Main Camera");
        cameraGO.tag = "MainCamera";
        cameraGO.AddComponent<Camera>();
        cameraGO.transform.position = new Vector3(0f, 0.5f, -2f);
        cameraGO.AddComponent<TireStudio>().cars = CarPrefabs.Tires;
    }
}
