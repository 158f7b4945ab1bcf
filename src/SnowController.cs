using System;
using System.Collections.Generic;
using UnityEngine;

public class SnowController : MonoBehaviour { public void SetQuality(int level) {} }
