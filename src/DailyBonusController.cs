using System;
using System.Collections.Generic;
using UnityEngine;

public static class DailyBonusController { public static int[] dailyBonusTickets = { 1, 2, 3, 4, 5, 6 }; }
