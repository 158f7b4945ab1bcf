using System;
using System.Collections.Generic;
using UnityEngine;

public class WeatherData { public Transform skyLight; public bool isLightsOpen; public Material skyboxTexture; }
