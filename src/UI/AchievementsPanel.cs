/*
 * Lists all achievements as one row per group. On forward entry it fetches locked and unlocked
 * achievements, merges them into groups, sorts them and instantiates an item renderer for each
 * group. Clicking a row pushes the detail panel with that group. Rows are destroyed only when the
 * page is left backwards, so returning from the detail panel keeps the list.
 */
using System.Collections.Generic;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Navigation;
using UnityEngine;

namespace CYVANO.UI
{
    public class AchievementsPanel : CanvasPage
    {
        /// <summary>
        /// Prefab cloned for each row; it must carry an AchievementGroupItemRenderer.
        /// </summary>
        [Header("ItemRenderers")]
        public GameObject itemRenderer;
    
        [Header("References")]
        public PanelHeader panelHeader;
        public Transform panelContent;
        public PanelFooter panelFooter;

        public Transform content;

        public AchievementsPanel() : base()
        {

        }

        public override void OnViewPreLoad()
        {
            panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
            panelContent = transform.Find("PanelContent");
            panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();

            content = panelContent.Find("Scroll View/Viewport/Content");
        }
        
        public override void OnViewDidLoad()
        {
            panelHeader.SetTitle("Achievements");
            panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
        }
        
        public override void OnViewWillEnter(object data, NavOptions opts)
        {
            // Only forward navigation fetches; coming back from a pushed page reuses the existing
            // rows.
            if (opts.direction == NavDirection.FORWARD)
                {
                    AchievementsService.GetAchievements().Then((result) =>
                    {
                        List<Achievement> achievements = new List<Achievement>();
                        achievements.AddRange(result.locked);
                        achievements.AddRange(result.unlocked);

                        Populate(achievements);
                    });
                }
        }

        public override void OnViewDidLeave(object data, NavOptions opts)
        {
            // Clearing only on back navigation pairs with the forward-only fetch in
            // OnViewWillEnter, so the rows are rebuilt only for a fresh visit.
            if (opts.direction == NavDirection.BACK)
            {
                foreach (Transform child in content)
                {
                    Destroy(child.gameObject);
                }
            }
        }
        protected void Populate(List<Achievement> achievements)
        {
            var map = new Dictionary<string, AchievementGroup>();
            foreach (Achievement achievement in achievements)
            {
                // An achievement without a group id forms a group of its own, keyed by its id.
                string groupId = achievement.definition.groupId;
                if (string.IsNullOrEmpty(groupId))
                {
                    groupId = achievement.id;
                }
                
                if(map.ContainsKey(groupId))
                {
                    map[groupId].AddAchievement(achievement);
                }
                else
                {
                    // The group is stored under group.id, while later achievements look it up by
                    // the computed groupId, so merging depends on the two being equal.
                    AchievementGroup group = new AchievementGroup(achievement);
                    map.Add(group.id, group);
                }
            }
            
            List<AchievementGroup> groups = new List<AchievementGroup>(map.Values);
            
            // Completed groups (progress 1) sort last, and the rest go by progress descending,
            // then more tiers first; for example, progresses 1, 0.5 and 0.8 come out as 0.8, 0.5,
            // 1. List.Sort is not stable, so groups equal in both keys may appear in any order.
            groups.Sort((a, b) =>
            {
                if(a.progress == 1 && b.progress != 1)
                {
                    return 1;
                }
                if(b.progress == 1 && a.progress != 1)
                {
                    return -1;
                }

                if (a.progress != b.progress)
                {
                    return a.progress > b.progress ? -1 : a.progress == b.progress ? 0: 1;
                }

                return a.totalTiers > b.totalTiers ? -1 : a.totalTiers == b.totalTiers ? 0 : 1;
            });

            foreach (AchievementGroup group in groups)
            {
                InstantiateItemRenderer(group, content);
            }
        }

        protected AchievementGroupItemRenderer InstantiateItemRenderer(AchievementGroup achievementGroup, Transform parent)
        {
            // Passing false keeps the prefab's local layout values under the content parent, not
            // its world position.
            GameObject obj = Instantiate(this.itemRenderer, parent, false);
            obj.name = achievementGroup.id;
            
            AchievementGroupItemRenderer itemRenderer = obj.GetComponent<AchievementGroupItemRenderer>();
            // The click handler is subscribed before SetData, so the row is interactive as soon as
            // it is filled.
            itemRenderer.achievementGroupClicked += AchievementGroupClickedHandler;
            itemRenderer.SetData(achievementGroup);

            return itemRenderer;
        }

        private void AchievementGroupClickedHandler(object sender, AchievementGroup group)
        {
            // The detail panel's OnViewWillEnter accepts an AchievementGroup as its data.
            pageManager.Push("AchievementDetailPanel", group);
        }
        
        private void CloseButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            pageManager.Pop();
        }
    }
}
