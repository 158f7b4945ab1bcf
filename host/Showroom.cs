// Scene "showroom".
using UnityEngine;
using static Kit;

static class Showroom
{
    public static void Build()
    {
    }
}
