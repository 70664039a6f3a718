/*
 * A navigation page that shows stories as a scrolling list of instantiated item renderers.
 * OnViewPreLoad resolves the child header, footer and scroll content that OnViewDidLoad and
 * Populate depend on. Each entry may replace the story list, then adds renderers for stories not
 * yet shown. Item clicks push a detail page with that story, and the footer button pops this page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Navigation;

namespace CYVANO.UI {
	
	
	public class StoryPanel : CanvasPage {
		
		public PanelHeader panelHeader;
		
		public Transform panelContent;
		
		public PanelFooter panelFooter;
		public Transform content;

		public GameObject storyItemRenderer;

		public List<Story> stories;


		private List<StoryItemRenderer> items = new List<StoryItemRenderer>();

		public override void OnViewPreLoad() {

			if (storyItemRenderer == null) {
				throw new Exception("Missing storyItemRenderer");
			}

			panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
			panelContent = transform.Find("PanelContent");
			panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();

			content = panelContent.Find("Scroll View/Viewport/Content");
		}

		public override void OnViewDidLoad() {
			panelHeader.SetTitle("Stories");
			panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
		}

		public override void OnViewDidEnter(object data) {
			// Data of any other type leaves the previous story list in place.
			if (data is IEnumerable<Story>) {
				stories = new List<Story>(data as IEnumerable<Story>);
			}
			Populate();
		}

		protected void Populate() {
			
			stories.ForEach((story) => {
				// Matching uses Equals on each renderer's data, so entering again does not
				// duplicate entries; renderers are never removed here.
				StoryItemRenderer existing = items.Find((item) => item.data.Equals(story));
				if (!existing) { 
					StoryItemRenderer i = CreateStory(story, content);
					items.Add(i);
				}

			});
		}

		protected StoryItemRenderer CreateStory(Story story, Transform parent) {
			// Passing false keeps the prefab's local layout under the scroll content instead of
			// its world position.
			GameObject go = UnityEngine.Object.Instantiate(storyItemRenderer, parent, false);
			StoryItemRenderer renderer = go.GetComponent<StoryItemRenderer>();
			renderer.clicked += StoryItemClickedHandler;
			renderer.SetData(story);
			return renderer;
		}

		private void StoryItemClickedHandler(object sender, Story story) {
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			pageManager.Push<Story>("StoryDetailPanel", story);
		}

		private void CloseButtonClickedHandler() {
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			pageManager.Pop();
		}
	}
}
