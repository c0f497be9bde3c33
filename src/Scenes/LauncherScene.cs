/*
 * Builds the play1 launcher scene: the ads object, plus a MainScene component given a hidden
 * loading slider and a more-games button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 场景 play1：启动器（选择 Run 或城市）
/// </summary>
public static class LauncherScene
{
    public static void Build()
    {
        Scenes.Ads();
        MainScene main = Scenes.Add<MainScene>("MainScene");
        main.loading_Silder = Scenes.Add<Slider>("loading_Silder", main.transform, active: false);
        main.moreGamesBtn = Scenes.Add<Button>("moreGamesBtn", main.transform).gameObject;
    }
}
