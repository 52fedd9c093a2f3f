/*
 * Drives the weapon, artifact, inventory, experience-pool, handbook, exchange and badge windows
 * through clicks, drags, popup typing and queued server replies. Each window is checked by its
 * logged requests, its screen text and its controllers. Most tests enter through Menu, which logs
 * in first, so a reply queued before Menu is already waiting when the window asks. After an
 * action, the count of a repeated request shows whether the window reloaded. Assert.Single on the
 * window manager shows that a reload reused the open window.
 */
using System.Linq;
using Game;
using Xunit;

namespace Game.Tests
{
    // Weapons, artifacts, inventory, experience pool, handbook, exchange and badges, opened from the main screen and its menu.
    public class ItemsTests : GameRun
    {
        /// <summary>
        /// Unlike the team tests' helper, this one logs in itself and always clicks the tab, so
        /// every caller passes one.
        /// </summary>
        void Menu(string tab, string button)
        {
            LogIn();
            Click("caidanBtn");
            Click(tab);
            Click(button);
        }

        [Fact]
        public void HostWeaponCarouselEquipsForgesAndReceivesItsBadge()
        {
            Menu("ChengZhangButton", "ShengJiButton");
            // Choosing the host weapon hides the member chooser; the weapon in use starts centred
            // with its equip button disabled.
            Assert.True(Logged("/new 10007 M(4000) []") && Shows("WeaponMembersCtrl"));
            Click("OrangeButton");
            Assert.True(Logged("/new 24001 M(4009,4007,5101) [],[1],[1]") && !Shows("WeaponMembersCtrl"));
            Assert.True(Shows("weaponName: 玄铁剑") && Shows("equipBtnLabel: 装备中") && Shows("equipBtn(disabled)"), "the weapon in use is centred");

            // A 110-unit drag moves the carousel one step; equipping the shown weapon sends 4010
            // with id 101 and flips its label.
            Player.Program.Drag("WeaponItemView(Clone)", 110, 0);
            Assert.True(WaitFor(() => Shows("weaponName: 青铜剑") && Shows("equipBtnLabel: 穿戴")), "dragging the carousel one step shows the next weapon");
            Click("equipBtn");
            Assert.True(Logged("/new 4010 101") && Shows("equipBtnLabel: 装备中"));

            // The first forging button opens the confirmation; the green 1900 over 500 means the
            // need is met. The second button confirms, and the panel reloads with 24001 before the
            // confirmation closes.
            Click("forgingBtn");
            Assert.True(Shows("needLabel: 锻造到4级需要消耗") && Shows("count: [00FF00]1900[-]/500"));
            Click("forgingBtn#2");
            Assert.True(WaitFor(() => Logged("/new 4008 1")), "the forging animation ends in the upgrade");
            Assert.True(WaitFor(() => Count("/new 24001") == 2 && !Shows("HostWeaponUpgradeConfirmCtrl")));

            // Receiving the badge for weapon 201 reloads the panel a third time.
            Click("acceptBtn");
            Assert.True(Logged("/new 5102 201") && WaitFor(() => Count("/new 24001") == 3));
            Click("backBtn");
            Assert.True(WaitFor(() => Shows("WeaponMembersCtrl") && Logged("/new 610002 M(4004) [1]")), "back refreshes the chosen hero");
        }

        [Fact]
        public void AWeaponIsEquippedWhenNoneIsInUse()
        {
            // With this edited reply the centred weapon shows the wear label instead of the in-use
            // one, and equipping it still sends 4010.
            server.Push(24001, Reply("24001.json").Replace("true, true]", "true, false]"));
            Menu("ChengZhangButton", "ShengJiButton");
            Click("OrangeButton");
            Assert.True(WaitFor(() => Shows("equipBtnLabel: 穿戴")));
            Click("equipBtn");
            Assert.True(Logged("/new 4010 ") && Shows("equipBtnLabel: 装备中"));
        }

        [Fact]
        public void HeroWeaponUsesLuckAndForgesWithDiamondsOrNormally()
        {
            Menu("ChengZhangButton", "ShengJiButton");
            Click("OrangeButton#2");
            // The panel for hero 2 shows 100 over 20 in green, so the diamond need is met.
            Assert.True(Logged("/new 24002 M(4005,5101) [2],[2]") && Shows("name: 李逍遥") && Shows("count: [00FF00]100[-]/20"), "the diamond cost is a need");
            Click("userLuckBtn");
            Assert.True(Shows("cancelLuckBtn") && !Open("userLuckBtn") && WaitFor(() => Shows("successProBarValue: 90%")), "the luck fills the success bar");
            // Diamond forging first asks 4011 with both flags true, then confirms the cost and
            // sends 4006 with the same flags. The reload that follows drops the luck, so the
            // use-luck button returns.
            Click("diamondForgingBtn");
            Assert.True(Logged("/new 4011 2,true,true") && Shows("ContentLabel: 确定花费20钻石进行锻造吗？"));
            Click("OKButton");
            Assert.True(Logged("/new 4006 2,true,true") && WaitFor(() => Count("/new 24002") == 2));
            Assert.True(Open("userLuckBtn"), "the reloaded panel drops the luck");
            // Normal forging sends both flags false and reloads a third time.
            Click("normalForgingBtn");
            Assert.True(WaitFor(() => Logged("/new 4006 2,false,false") && Count("/new 24002") == 3));
            Click("acceptBtn");
            Assert.True(Logged("/new 5103 202"));
        }

        [Fact]
        public void HeroWeaponLackingResourcesForgesWithoutTheAnimation()
        {
            // In the queued reply the 1900 gold held is under the 3000 needed, so the count turns
            // red, no accept button appears and using luck only alerts.
            server.Push(24002, "[24002, [2, \"李逍遥\", 8, 1, 2, 10, 12, 400, 3, 50, 60, 0, [[\"9002\", \"金币\", 3000, 1900]], 5, 0, 0], [[202, \"英雄通缉令\", \"99002\", \"\", true, 1, 1, 5, 8, 16, false, false, 0]]]");
            Menu("ChengZhangButton", "ShengJiButton");
            Click("OrangeButton#2");
            Assert.True(Shows("count: [FF0000]1900[-]/3000") && !Open("acceptBtn"));
            Click("userLuckBtn");
            Assert.True(Shows("AlertCtrl") && Shows("没有幸运值") && Open("userLuckBtn"));
            // Forging must be logged within half a second, with no animation panel shown.
            Player.Program.Click("normalForgingBtn");
            Assert.True(WaitFor(() => Logged("/new 4006 2,false,false"), 0.5f) && !Shows("ForgingAnimationPanelCtrl"));
        }

        [Fact]
        public void ArtifactSlotsWearTheChosenArtifactAndUpgradeKeepsItsQuality()
        {
            // The first artifact request asks category 0.
            Menu("ChengZhangButton", "ShenQiButton");
            Assert.True(Logged("/new 7816 0") && Shows("NameLabel: 轩辕剑") && Shows("XGLabel: +30"));
            Click("Artifact1#3");
            Assert.False(Shows("UnArmedArtifactListCtrl"), "a closed slot opens nothing");
            // An open slot brings up the unarmed list, showing 3 of 50 and asking category 0.
            Click("Artifact0#2");
            Assert.True(Logged("/new 100051 M(7810) [0]") && Shows("NameLabel: 女娲石") && Shows("ArtifactNumberLabel: 神器数量：3/50"));
            // Typing into the category popup reloads with category 5, the first match the popup
            // picks.
            Player.Program.TypeInto("CategoryPopup", "asb");
            Wait(1);
            Assert.True(Logged("/new 100051 M(7810) [5]"), "the first pick of the popup counts");
            // Wearing sends hero 2, artifact 303 and slot 0, which are the hero and slot that
            // opened the picker.
            Click("Button#2");
            Assert.True(Logged("/new 7815 2,303,0"), "the picker wears on the hero and slot that opened it");
            Assert.True(WaitFor(() => !Shows("UnArmedArtifactListCtrl") && Shows("NameLabel: 女娲石") && Shows("SBLabel: +15")));

            Click("Artifact0#1");
            Assert.True(Shows("PowerRaiseLabel: 战力加成：5%"));
            // Upgrading artifact 301 previews level 3 going to 4. The queued 7813 reply then holds
            // the level-4 state, so the second RaiseButton sends 7814 and reloads the same window.
            Click("RaiseButton");
            Assert.True(Logged("/new 7813 301") && Shows("LevelLabel: Lv 3 → [00FF00]Lv 4[-]") && Shows("FYLabel: +20 → [00FF00]+24[-]"));
            server.Push(7813, "[7813, 301, \"轩辕剑\", \"8001\", 4, 3800, 1400, false, true, [[36, 12, 24, 6, 0.06], [42, 14, 28, 7, 0.07]]]");
            Click("RaiseButton");
            Assert.True(Logged("/new 7814 301") && WaitFor(() => Count("/new 7813") == 2));
            Assert.Single(Global.It.WindowMgr.Get<UpgradeArtifactCtrl>());
            // Back shows Lv4 and +36 on the hero list, and reopening reads the new 6% gain.
            Click("BackButton");
            Assert.True(Shows("LevelLabel: Lv4") && Shows("XGLabel: +36"), "the hero list shows the upgrade");
            Click("Artifact0#1");
            Assert.True(Shows("PowerRaiseLabel: 战力加成：6%"), "the upgraded artifact keeps its quality");
            // ChangeButton reopens the picker, making three 100051 requests in all.
            Click("ChangeButton");
            Assert.True(Logged("/new 100051") && Count("/new 100051") == 3 && Shows("UnArmedArtifactListCtrl"));
        }

        [Fact]
        public void ArtifactListTransformsOneOrAllAndKeepsItsCounts()
        {
            Menu("ChengZhangButton", "ShenQiButton");
            Click("CheckArtifactButton");
            Assert.True(Logged("/new 7810 0") && Shows("ArtifactPowerLabel: 拥有神力：8000") && Shows("TipLabel: 已佩戴"));
            // Cancelling the transform prompt sends nothing.
            Click("Button");
            Assert.True(Shows("MessageLabel: 转化后可获得800神力，确定转化吗？"));
            Click("CancelButton");
            Assert.False(Logged("/new 7812"));
            Click("Button");
            // Transforming artifact 302 adds 800, so 8000 + 800 = 8800, and the count drops to 2
            // of 50.
            Click("OKButton");
            Assert.True(Logged("/new 7812 302") && !Shows("NameLabel: 盘古斧"));
            Assert.True(Shows("ArtifactNumberLabel: 神器数量：2/50") && Shows("ArtifactPowerLabel: 拥有神力：8800"));
            // Transform all offers 1300; after 7811 the list reloads with category 1, and typing
            // another popup choice reloads with 6.
            Click("TransformButton");
            Assert.True(Shows("ContentLabel: 转化所有未佩戴的神器可获得1300神力，确定转化吗？"));
            Click("OKButton");
            Assert.True(Logged("/new 7811") && WaitFor(() => Logged("/new 7810 1") && Shows("NameLabel: 盘古斧")), "the list reloads in the popup's order");
            Player.Program.TypeInto("CategoryPopup", "awz");
            Assert.True(WaitFor(() => Logged("/new 7810 6")));
        }

        [Fact]
        public void ArtifactTurntableDrawsBuysExchangesAndReceives()
        {
            Menu("ChengZhangButton", "ShenQiButton");
            Click("GetArtifactButton");
            Assert.True(Logged("/new 7801") && Shows("nameLabel: 至尊鼎") && Shows("godPowerLabel: 12000"));
            // An empty seat sends nothing; a draw lowers power from 12000 to 11000.
            Click("itemSeat1");
            Assert.False(Logged("/new 7807"), "an empty seat receives nothing");
            Click("startBtn");
            Assert.True(Logged("/new 7803") && Shows("godPowerLabel: 11000"));
            Click("buyBtn");
            Assert.True(Shows("ContentLabel: 确定花费100钻石抽取一次吗？"));
            Click("OKButton");
            Assert.True(Logged("/new 7806"));
            // After the bought draw, seat 1 receives with 7807 and raises the count to 4 of 50.
            Click("itemSeat1");
            Assert.True(Logged("/new 7807 1") && Shows("artifactNumLabel: 4/50"));
            Click("exchangeBtn");
            Click("receiveBtn");
            Assert.True(Logged("/new 7805") && Logged("/new 7804"));
            // The black store button leaves the turntable open; back returns to the hero list.
            Click("blackStoreBtn");
            Assert.True(Shows("ArtifactTurntablePanelCtrl"), "the black store has no panel");
            Click("backBtn");
            Assert.True(WaitFor(() => Shows("ArtifactHeroListCtrl") && !Shows("ArtifactTurntablePanelCtrl")));
        }

        [Fact]
        public void InventorySellsUsesAndSellsAllByCategory()
        {
            LogIn();
            Click("beibaoBtn");
            Assert.True(Logged("/new 5000 -1") && Shows("NameLabel: 古董花瓶") && Shows("PriceInfoLabel: 205"));
            // Selling the third row opens a count picker from 1 to 4; right, right, left ends on
            // 2, so 5001 sends item 3001 with 2.
            Click("Button#3");
            Assert.True(Shows("EndLabel: 4") && Shows("CurrentLabel: 1"));
            Click("RightButton");
            Click("RightButton");
            Click("LeftButton");
            Click("OKButton");
            Assert.True(Logged("/new 5001 3001,2") && Shows("NumberLabel: 2") && Shows("PriceInfoLabel: 105"));
            // With one item left, the fourth row sells without the picker and the total falls from
            // 105 to 100.
            Click("Button#4");
            Assert.True(Logged("/new 5001 3002,1") && !Shows("旧彩票") && Shows("PriceInfoLabel: 100"), "one left sells at once");

            // Using also takes a count: one right step makes 2 of 5, and success reloads the list
            // with a second 5000 -1.
            Click("Button#1");
            Assert.True(Shows("EndLabel: 5"));
            Click("RightButton");
            Click("OKButton");
            Assert.True(Logged("/new 5002 1001,2") && Shows("使用成功") && WaitFor(() => Count("/new 5000 -1") == 2));
            // Item 1002 is used at once with count 1.
            Click("Button#2");
            Assert.True(Logged("/new 5002 1002,1"), "a prop that is not used in batches is used at once");

            Click("DescLabel#2");
            Assert.True(Shows("Label: 恢复50点饱食度，冒险途中饥饿时服用效果最佳，还能额外恢复少许体力"));
            // The popup reloads with category 3. Sell all then clears the sellable rows, and a
            // second sell all finds nothing and sends no second 5003.
            Player.Program.TypeInto("CategoryPopup", "qita");
            Assert.True(WaitFor(() => Logged("/new 5000 3")));
            Click("SellAllButton");
            Click("OKButton");
            Assert.True(Logged("/new 5003") && !Shows("古董花瓶") && Shows("NameLabel: 小药水"));
            Click("SellAllButton");
            Assert.True(Shows("没有可出售的物品") && Count("/new 5003") == 1);

            // A one-row category reply is queued; back on the full list, every row's button must
            // be active, and each failure names its item.
            server.Push(5000, "[5000, 2, [[4001, \"1003\", \"纪念章\", \"留作纪念\", 1, false, false, 0, 1, false]]]");
            Player.Program.TypeInto("CategoryPopup", "wajuedaoju");
            Assert.True(WaitFor(() => Shows("NameLabel: 纪念章")));
            Player.Program.TypeInto("CategoryPopup", "quanbu");
            Assert.True(WaitFor(() => Shows("NameLabel: 古董花瓶")));
            Assert.All(UnityEngine.Object.FindObjectsOfType<ItemContainer>(), row => Assert.True(row.transform.Find("Button").gameObject.activeSelf, row.propData.sName));
        }

        [Fact]
        public void ExperiencePoolImportsFromAHeroAndRefreshesTheListOnce()
        {
            Menu("ChengZhangButton", "JingYanChiButton");
            Assert.True(Logged("/new 7890") && Shows("Label: 现有经验：50000"));
            Click("Import");
            Assert.True(Logged("/new 128888 M(4000) [2]"));
            // The orange-row count before importing is kept, so after the reload the test can
            // confirm the list was replaced, not appended: the rows match and the host appears
            // once.
            int rows = ScreenText().Split('\n').Count(l => l.Contains("OrangeButton"));
            Click("OrangeButton#2");
            Assert.True(Logged("/new 7891 2") && Shows("NameLabel: 李逍遥") && Shows("Value: 3000") && Shows("Value: 600"));
            Click("OKButton");
            Assert.True(Logged("/new 7892 2") && WaitFor(() => Count("/new 128888") == 2 && Count("/new 7890") == 2));
            Assert.True(WaitFor(() => !Shows("ExpImporterConfirmCtrl")));
            Assert.Equal(rows, ScreenText().Split('\n').Count(l => l.Contains("OrangeButton")));
            Assert.Single(ScreenText().Split('\n'), l => l.Contains("NameLabel: 主角"));
        }

        [Fact]
        public void ExperiencePoolExportsToTheChosenHeroesOnly()
        {
            Menu("ChengZhangButton", "JingYanChiButton");
            // Exporting starts with none of three chosen, and learning with none only prompts.
            Click("Export");
            Assert.True(Logged("/new 1488989 M(4000) [-1]") && Shows("CountLabel: 0/3"));
            Click("LearnButton");
            Assert.True(Shows("请先选择要学习经验的伙伴") && !Shows("ExpExporterConfirmCtrl"));
            // Checkbox#3 is clicked twice and ends unchecked, so the request carries only heroes 2
            // and 3 with all 50000 experience.
            Click("Checkbox#1");
            Click("Checkbox#3");
            Click("Checkbox#3");
            Click("Checkbox#2");
            Assert.True(Shows("CountLabel: 2/3") && Shows("Label: 已选择"));
            Click("LearnButton");
            Assert.True(Shows("Value: 50000"));
            Click("OKButton");
            Assert.True(Logged("/new 7893 50000,\"2,3\"") && WaitFor(() => !Shows("ExpExporterConfirmCtrl")));
            // The level labels run to 10 and 8 within five seconds; back reloads the pool.
            Assert.True(WaitFor(() => Shows("HuoBanDengJiLabel: 10") && Shows("HuoBanDengJiLabel: 8"), 5), "the bars run to the new levels");
            Click("BackButton");
            Assert.True(WaitFor(() => Count("/new 7890") == 2 && Shows("ExperiencePoolCtrl")));
        }

        [Fact]
        public void HandbookShowsItsTabsQualitiesPrizesAndHeroes()
        {
            Menu("ChengZhenButton", "TuJianButton");
            Assert.True(Logged("/new 7650") && WaitFor(() => Shows("TitleLabel: 蓝色伙伴(1/2)")));
            // The first tab shows blue heroes, one of two collected, and no green section.
            Assert.True(Shows("Tab 1[x]") && Shows("NameLabel: 主角") && Shows("NameLabel: 林月如") && !Open("Green"), "the first tab shows the qualities it has");
            Click("Gold");
            Assert.True(WaitFor(() => Shows("TitleLabel: 金色伙伴(1/2)") && Shows("NameLabel: 酒剑仙")), "gold holds flash gold");
            // Tab 3 has no purple section and no host.
            Click("Tab 3");
            Assert.True(WaitFor(() => Shows("TitleLabel: 蓝色伙伴(0/1)") && !Open("Purple") && !Shows("NameLabel: 主角")), "support heroes only");
            // Clicking a portrait asks 4301 for hero 10011 and opens its detail.
            Click("BGSprite");
            Assert.True(Logged("/new 4301 10011") && WaitFor(() => Shows("MemberDetailCtrl")));
            Click("MaskSprite");

            // The first GetButton lists prizes with 7651; the second claims prize 1, disappears
            // and leaves the row marked as received.
            Click("GetButton");
            Assert.True(Logged("/new 7651") && Shows("DescLabel: 集齐2名蓝色伙伴") && Shows("GotLabel: 已领取"));
            Click("GetButton");
            Assert.True(Logged("/new 7652 1") && !Open("GetButton") && Shows("NameLabel: 蓝色伙伴收集（2/2）\n  DescLabel: 集齐2名蓝色伙伴\n  PriceLabel: 20\n  GotLabel: 已领取"));
            // The reply is queued under 0 but carries 7702; after going back, the next GetButton
            // shows its text.
            server.Push(0, "[7702, \"二次铸魂说明\"]");
            Click("BackButton");
            Click("GetButton");
            Assert.True(WaitFor(() => Shows("descLabel: 二次铸魂说明")), "the second soul-casting rules come as the server sends them");
        }

        [Fact]
        public void ExchangePlaceExchangesAndReloads()
        {
            Menu("ChengZhenButton", "DuiHuanButton");
            Assert.True(Logged("/new 7880") && Shows("CountLabel: 今日已兑换3次") && Shows("DescLabel: 1000金币兑换10钻石"));
            // The heartbeat count is kept first, so the test can see exchange 7881 trigger both a
            // 7880 reload and at least one more 1111. The reload leaves exactly two count labels.
            int beats = Count("/new 1111");
            Click("ExchangeButton#2");
            Assert.True(Logged("/new 7881 2") && WaitFor(() => Count("/new 7880") == 2 && Count("/new 1111") > beats));
            Assert.Equal(2, ScreenText().Split('\n').Count(l => l.Contains("CountLabel")));
        }

        [Fact]
        public void BadgesReceiveWeaponOrGhostAndReload()
        {
            Menu("ChengZhenButton", "HuiZhangButton");
            // The third receive button is absent from the start.
            Assert.True(Logged("/new 5100") && Shows("badgeNumLabel: 2/30") && Shows("badgeGainLabel: --") && !Open("receiveBtn_2"));
            // Badge 201 sends 5102 and badge 202 sends 5103, each followed by a 5100 reload.
            Click("receiveBtn_0");
            Assert.True(Logged("/new 5102 201") && WaitFor(() => Count("/new 5100") == 2));
            Click("receiveBtn_1");
            Assert.True(Logged("/new 5103 202") && WaitFor(() => Count("/new 5100") == 3));
            // Back returns to the menu and closes the badge panel.
            Click("backBtn");
            Assert.True(WaitFor(() => Shows("MenusCtrl") && !Shows("BadgePanelCtrl")));
        }
    }
}
