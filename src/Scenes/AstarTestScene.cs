/*
 * Builds the AstarTest scene: a tilted camera, a 100 by 100 ground collider, and an AstarPath
 * object that carries a RecastTileUpdateHandler. Walker and Block objects are registered in
 * Resources as prefabs for AstarMove and ObjectPlacer. Because the Block carries RecastTileUpdate,
 * its notices can reach the handler and from there the graph. Pedestrians, a lead object and a
 * FollowLead object complete the setup.
 */
using UnityEngine;

/// <summary>
/// 场景 AstarTest：没有放进游戏场景的脚本（寻路测试）
/// </summary>
public static class AstarTestScene
{

    public static void Build()
    {
        Scenes.Ads();
        GameObject cam = Scenes.Obj("Main Camera", position: new Vector3(0, 20, -10), tag: "MainCamera");
        cam.transform.localRotation = Quaternion.Euler(60, 0, 0);
        cam.AddComponent<Camera>();
        Scenes.Obj("Ground", position: new Vector3(0, -0.5f, 0)).AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
        Scenes.Add<AstarPath>("A*").gameObject.AddComponent<RecastTileUpdateHandler>();

        // AstarMove 的角色预制体
        GameObject walker = Scenes.Obj("Walker");
        walker.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        walker.AddComponent<Move>();
        walker.AddComponent<Animator>();
        Scenes.Add<SkinnedMeshRenderer>("Body", walker.transform).gameObject.AddComponent<InQuitVisisable>();
        Scenes.Add<AstarMove>("AstarMove").plyaer = Resources.Add("AstarTest/Walker", walker);

        // ObjectPlacer 放置的障碍预制体
        GameObject block = Scenes.Obj("Block");
        block.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        block.AddComponent<RecastTileUpdate>();
        ObjectPlacer placer = Scenes.Add<ObjectPlacer>("ObjectPlacer");
        placer.go = Resources.Add("AstarTest/Block", block);

        Scenes.Add<NavMeshRenderer>("NavMeshRenderer");
        Transform pedestrians = Scenes.Add<ControlPedetrian>("ControlPedetrian").transform;
        // The three pedestrians are children of ControlPedetrian, at x 0, 1 and 2 along z 20.
        for (int i = 0; i < 3; i++) Scenes.Obj("Pedestrian" + i, pedestrians, new Vector3(i, 0, 20));

        GameObject lead = Scenes.Obj("Lead", position: new Vector3(30, 0, 30));
        FollowLead follow = Scenes.Add<FollowLead>("Players");
        follow.gameObject.AddComponent<CharacterController>().center = new Vector3(0, 1, 0);
        // The follower starts at (20,0,30), 10 units along x from Lead at (30,0,30).
        follow.transform.localPosition = new Vector3(20, 0, 30);
        follow.player = lead;
    }
}
