using System;
using System.Collections.Generic;
using UnityEngine;

public class ScenarioController : MonoBehaviour { public static ScenarioController instance; public static CarController carController; public void endScenario(Vector3 p) {} }
