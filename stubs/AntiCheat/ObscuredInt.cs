// Stand-in for the anti-cheat library's ObscuredInt: an int kept as is.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        readonly int value;
        ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.value; }
    }
}
