/*
 * Builds each demo scene's buttons as bare UI objects named as the demo components look them up,
 * loads the component, and then clicks them by name. The first test signs in on the operate demo
 * and moves to the cloud archive scene. There it reads, saves, reads again and lists, checking the
 * toasts in click order. The second test opens the exclusive agent demo, grants storage permission
 * by pausing and resuming, tries a gift code and the game hub, quits with Escape and switches
 * scenes.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // S4 4399 SDK demo scenes: each scene's buttons are found by name, as the scene holds them.
    public class SdkDemoScenesTests : HostTest
    {
        /// <summary>
        /// The objects are created at the scene root, so GameObject.Find in Click locates them by
        /// name alone.
        /// </summary>
        static void Scene(params string[] buttons)
        {
            foreach (var n in buttons) new GameObject(n, typeof(RectTransform), typeof(Button));
        }

        static void Click(string name)
        {
            HostInput.Click(GameObject.Find(name));
            // Two ticks after each click give the demo's callbacks time to post their toasts
            // before the next click.
            Engine.Tick(2);
        }

        [Fact]
        public void CloudArchiveDemo_SavesAndReadsBackTheSignedInUsersArchive()
        {
            Scene("BtnLogin", "BtnSwitchAccount", "BtnSetServer", "BtnLogout", "BtnGetCurrentAccount", "BtnIsLogin", "BtnRecharge", "BtnGetVersion");
            Engine.Load<OperateUnityDemo>();
            Engine.Tick();
            Click("BtnLogin");
            SceneManager.LoadScene("CloudArchiveUnityDemoScene");
            Engine.Tick();
            Scene("BtnGet", "BtnSave", "BtnList");
            Engine.Load<CloudArhiveUnityDemo>();
            Engine.Tick(2);

            Click("BtnGet");
            Click("BtnSave");
            Click("BtnGet");
            Click("BtnList");

            // The list is indexed from the first toast containing the initialization text, so
            // earlier sign-in toasts are skipped. Entries 1 to 4 are then the results of the four
            // clicks in order.
            var toasts = HostOperate.Toasts.SkipWhile(t => !t.Contains("初始化成功")).ToList();
            // The first read happens before any save, so it reports code 3.
            Assert.Contains("读取存档故障:3", toasts[1]);
            Assert.Contains("保存存档成功", toasts[2]);
            Assert.Contains("存档:index: 1, title: 测试标题1", toasts[3]);
            Assert.EndsWith("data: 测试数据1", toasts[3]);
            Assert.Contains("存档列表:index: 1, title: 测试标题1", toasts[4]);
            // Beyond the toasts, the host's own store for the signed-in uid must now hold the data
            // in slot 1.
            Assert.Equal("测试数据1", HostOperate.ArchivesOf(HostOperate.CurrentUser.Uid)[1].Data);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void MenuAndExclusiveAgentDemo_PermissionThenInit_CodesRefused_NoGameBox_SceneSwitches_Quit()
        {
            Scene("BtnOperate", "BtnEa");
            Engine.Load<UnityDemo>();
            Engine.Tick();
            Click("BtnEa");
            Assert.Equal("EaUnityDemoScene", Engine.ActiveScene.name);

            Scene("BtnOpenActivityDetail", "BtnUseActivityCode", "BtnOpenGiftDetail", "BtnUseGiftCode", "BtnGameHub", "BtnGameDetail",
                "BtnOperateAction", "BtnShare", "BtnComment", "BtnCloudArchive");
            foreach (var n in new[] { "IpfUseGiftId", "IpfUseGiftCode" })
                new GameObject(n, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>().text = "1";
            Engine.Load<EaUnityDemo>();
            Engine.Tick();
            Assert.Contains("【EaUnityDemo】 请授予储存权限!", HostOperate.Toasts);
            Assert.False(HostOperate.ExclusiveAgentInited);
            HostSettings.SetPaused(true);
            HostSettings.SetPaused(false);   // back from the permission dialog
            Engine.Tick(3);
            Assert.True(HostOperate.ExclusiveAgentInited);
            Assert.Contains("【EaUnityDemo】 初始化完成", HostOperate.Toasts);

            Click("BtnUseGiftCode");
            Click("BtnGameHub");
            Assert.Contains(HostOperate.Toasts, t => t.StartsWith("【EaUnityDemo】 2 : 礼包码无效"));
            Assert.Contains(HostOperate.Toasts, t => t.StartsWith("【EaUnityDemo】 1 : 未安装4399游戏盒"));
            // Neither refused action opened a page.
            Assert.Empty(HostOperate.OpenedPages);

            HostInput.Key(KeyCode.Escape, true);   // the SDK's quit dialog, confirmed
            Engine.Tick(2);
            Assert.True(HostSettings.QuitRequested);
            Click("BtnCloudArchive");
            Assert.Equal("CloudArchiveUnityDemoScene", Engine.ActiveScene.name);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
