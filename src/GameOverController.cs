using System;
using System.Collections.Generic;
using UnityEngine;

public class GameOverController : MonoBehaviour { public void Display() {} public void Hide() {} }
