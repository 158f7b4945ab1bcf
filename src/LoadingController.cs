using System;
using System.Collections.Generic;
using UnityEngine;

public class LoadingController : MonoBehaviour { public static LoadingController instance; public void display(bool b) {} }
