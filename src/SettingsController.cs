using System;
using System.Collections.Generic;
using UnityEngine;

public static class SettingsController { public static void display() {} }
