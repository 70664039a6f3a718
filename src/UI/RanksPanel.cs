/*
 * Shows a grid of every rank in RankType.ALL and enables the buttons of ranks at or below the
 * level passed in as page data. On first entry, BuildRankGrid waits for the ASSETS2D bundle and
 * then creates one RankItemRenderer per rank with its sprite. On later entries,
 * UpdateItemRenderers only recomputes which buttons are interactable. itemRenderers is the shared
 * state that tells the two paths apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Loaders;
using CYVANO.Common.Components;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using CYVANO.Common.Types;

namespace CYVANO.UI {

  /// <summary>
  /// Pairs a rank type with its sprite and is handed to each renderer through SetData;
  /// UpdateItemRenderers reads it back from renderer.data.
  /// </summary>
  [Serializable]
  public class RankItemData {
    public RankType type;
    public Sprite sprite;
  }

  public class RanksPanel: CanvasPage {

    // ------------------------------------------------------------------------
    // Public Vars
    // ------------------------------------------------------------------------
    public PanelHeader panelHeader;
    public Transform panelContent;
    public PanelFooter panelFooter;
    public GameObject rankPrefab;

    // ------------------------------------------------------------------------
    // Protected Vars
    // ------------------------------------------------------------------------
    private Transform content;
    private Transform grid;
    private Image ranksImage;
    private Text ranksText;

    // ------------------------------------------------------------------------
    // Private Vars
    // ------------------------------------------------------------------------
    private List<RankItemRenderer> itemRenderers = new List<RankItemRenderer>();

    // ==================
    // Page
    // ==================

    public override void OnViewPreLoad() {
      panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
      panelContent = transform.Find("PanelContent");
      panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();
      content = panelContent.Find("Viewport/Content");
      grid = grid != null ? grid : content.Find("Grid");
    }

    public override void OnViewDidLoad() {
      panelHeader.SetTitle("The One Man Army ranking");
      panelFooter.AddMainButtonHandler(CloseClickedHandler);
    }

    public override void OnViewWillEnter(object data) {
      // Non-int data, including null, falls back to level 1; the value is clamped to
      // 1..RankType.ALL.Length and then made zero-based. Example: data 0 becomes 1 and then index
      // 0, so only the first rank is enabled; data far above the rank count becomes the last
      // index, enabling all ranks.
      int level = (data is int) ? (int)data : 1;
      level = Mathf.Clamp(level, 1, RankType.ALL.Length);
      --level;
      if (itemRenderers.Count == 0) {
        BuildRankGrid(level);
      } else {
        UpdateItemRenderers(level);
      }
    }

    // ==================
    // Setup
    // ==================

    protected void BuildRankGrid(int level) {
      // Stops a second build while renderers exist; renderers are only added once the bundle
      // resolves, so a load that resolves after another's build adds none.
      if (itemRenderers.Count > 0) {
        return;
      }
      Singleton<AssetBundleLoader>.instance.LoadBundleByName(Bundles.ASSETS2D)
        .Then(() => {
          if (itemRenderers.Count > 0) return;
          Array.ForEach(RankType.ALL, type => {
            Sprite sprite = Singleton<AssetManager>.instance.GetSprite(Bundles.ASSETS2D, type.spriteName);
            // A missing sprite is logged, but the rank is still added with a null sprite.
            if (sprite == null) {
              Debug.LogError("Sprite not found: " + type.spriteName);
            }
            // Each renderer is built with the level captured when this load started, not the level
            // of any later entry.
            CreateItemRenderer(new RankItemData() { type = type, sprite = sprite }, grid, level);
          });
        });
    }

    protected void CreateItemRenderer(RankItemData rank, Transform parent, int currentLevel) {
      GameObject go = Instantiate(rankPrefab, parent, false);
      go.name = rank.type.name;
      RankItemRenderer renderer = go.GetComponent<RankItemRenderer>();
      renderer.SetData(rank);
      Button button = go.GetComponent<Button>();
      // A rank is enabled when its position in RankType.ALL is at most the zero-based level; with
      // currentLevel 2, the first three ranks are clickable.
      button.interactable = Array.IndexOf(RankType.ALL, rank.type) <= currentLevel;
      itemRenderers.Add(renderer);
    }

    // ==================
    // Updaters
    // ==================

    protected void UpdateItemRenderers(int currentLevel) {
      foreach(RankItemRenderer renderer in itemRenderers) {
        // Assumes every renderer's data is the RankItemData given in CreateItemRenderer; the
        // enable rule matches the one used at creation.
        RankItemData rid = renderer.data as RankItemData;
        Button button = renderer.gameObject.GetComponent<Button>();
        button.interactable = Array.IndexOf(RankType.ALL, rid.type) <= currentLevel;
      }
    }

    // ==================
    // Handlers
    // ==================

    // ------------------------------------------------------------------------
    // Event Handlers
    // ------------------------------------------------------------------------

    private void CloseClickedHandler() {
      Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
      pageManager.Pop();
    }
  }
}
