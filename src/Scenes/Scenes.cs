/*
 * Registers each scene's build method by name with SceneManager, stops each leader layer from
 * colliding with its follower layer, and hands the Run and City asset builders to Engine.Build.
 * The helpers below are what every scene builder uses. Obj creates a named object that can be
 * parented with local coordinates kept, placed at a local position, tagged and deactivated. Label,
 * Add and Body build on Obj.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 场景注册：按构建顺序注册四个场景（0 play1，1 play，2 MainScene，3 AstarTest）以及 Resources 里的资源
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        SceneManager.Register("play1", LauncherScene.Build);
        SceneManager.Register("play", RunScene.Build);
        SceneManager.Register("MainScene", CityScene.Build);
        SceneManager.Register("AstarTest", AstarTestScene.Build);
        // 层碰撞矩阵：每个领头（玩家 8、10，敌人 14 到 30 的偶数层）与自己的小弟（领头层 + 1）互不碰撞
        foreach (int lead in new[] { 8, 10, 14, 16, 18, 20, 22, 24, 26, 28, 30 })
            Physics.IgnoreLayerCollision(lead, lead + 1);
        Engine.Build(() =>
        {
            RunScene.Assets();
            CityScene.Assets();
        });
    }

    // ---------- 搭建场景用的小工具 ----------

    public static GameObject Obj(string name, Transform parent = null, Vector3 position = default, string tag = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        if (tag != null) go.tag = tag;
        // Deactivation comes last, after the parent, position and tag are set.
        if (!active) go.SetActive(false);
        return go;
    }

    public static Text Label(string name, Transform parent, string text = "", bool active = true)
    {
        Text label = Obj(name, parent, active: active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active: active).AddComponent<T>();

    public static SkinnedMeshRenderer Body(Transform parent, Material material)
    {
        SkinnedMeshRenderer body = Add<SkinnedMeshRenderer>("Body", parent);
        body.material = material;
        return body;
    }

    /// <summary>每个场景都有的广告对象</summary>
    public static AdsManager Ads() => Add<AdsManager>("AdsManager");
}
