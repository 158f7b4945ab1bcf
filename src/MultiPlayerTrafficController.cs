using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiPlayerTrafficController : MonoBehaviour { public List<AIController> aiControllers; }
