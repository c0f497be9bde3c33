public static class CityScene
{
    public static void Build() { UnityEngine.Debug.Log("[scene] not built yet"); }
    public static void Assets() { }
}
