// Stand-in for the phone's activity with its ad network. Each call prints "[activity] NAME ARGS";
// the cloud ad setting (the host's --ads N) answers GetAdNum and getGtp, and a rewarded video plays
// to its end and sends its reward. Answers go out at once, through SendMessage.
using UnityEngine;

namespace Android
{
    public class Activity
    {
        public static readonly Activity Current = new Activity();

        /// <summary>The cloud ad setting, 0 to 4.</summary>
        public static int AdSetting;

        static readonly string[] Rewards = { null, "Invinciable", "HoisitingCapacity", "SkinUnlock_Run", "AddPeople_City", "SkinUnlock_City" };

        static void Print(string name, params object[] args) => Debug.Log("[activity] " + name + (args.Length > 0 ? " " + string.Join(" ", args) : ""));

        static void Answer(string objectName, string method, string value)
        {
            GameObject go = GameObject.Find(objectName);
            if (go != null) go.SendMessage(method, value);
        }

        public void GetAdNum()
        {
            Print("GetAdNum");
            Answer("AdsManager", "GetJudgmentNumberAds", AdSetting.ToString());
        }

        public void getGtp()
        {
            Print("getGtp");
            Answer("manager", "setGGtype", AdSetting.ToString());
        }

        public void ShowInsertGG1(int num)
        {
            Print("ShowInsertGG1", num);
            if (num > 0 && num < Rewards.Length) Answer("AdsManager", Rewards[num], "");
        }

        public void PreLoadVideo() => Print("PreLoadVideo");
        public void ShowAdsGG() => Print("ShowAdsGG");
        public void showBanner() => Print("showBanner");
        public void ExitGame() => Print("ExitGame");
        public void MoreGame() => Print("MoreGame");
        public void DeviceShake() => Print("DeviceShake");
    }
}
