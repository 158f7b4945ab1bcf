// Stand-in for the platform's sign-in service (the game's social panel): every sign-in is refused, the
// answer coming in the next frame.
using System;
using UnityEngine.StandIn;

namespace Services
{
    public static class SignIn
    {
        public const int Refused = 1;

        public static void Authenticate(Action<string> succeeded, Action<int> failed)
        {
            Engine.Log("sign-in: refused");
            Engine.NextFrame(() => failed(Refused));
        }
    }
}
