public static class RunScene
{
    public static void Build() { UnityEngine.Debug.Log("[scene] not built yet"); }
    public static void Assets() { }
}
