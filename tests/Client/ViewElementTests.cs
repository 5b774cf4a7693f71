using System.Collections.Generic;
using Assets.Code.Components.Interface;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace Tests.Client
{
	public class ViewElementTests
	{
		private static DisplayStateManager CreateDisplayStateManager()
		{
			var manager = new GameObject("DisplayStateManager").AddComponent<DisplayStateManager>();
			manager.LayerConfigs = new[]
			{
				new LayerConfig
				{
					UseLayer = true,
					LayerType = DisplayLayerType.BoardLayer,
					LayerModes = new[] { DisplayModeType.StandardMode, DisplayModeType.PoliticalMode }
				}
			};
			return manager;
		}

		/// <summary>
		/// A fading view element whose fader records each fade out and fade in.
		/// </summary>
		private static ViewElementFade CreateElement(List<string> fades, out GameObject visuals)
		{
			var elementObject = new GameObject("Element");
			visuals = new GameObject("Visuals");
			var fader = elementObject.AddComponent<UI_FaderBase>();
			fader.VisualsRoot = visuals;
			fader.OnPreFadeInEvent = new UnityEvent();
			fader.OnPreFadeOutEvent = new UnityEvent();
			fader.OnFadeInEvent = new UnityEvent();
			fader.OnFadeOutEvent = new UnityEvent();
			// The pre-fade events fire in call order; the end events fire after the callbacks.
			fader.OnPreFadeOutEvent.AddListener(() => fades.Add("out"));
			fader.OnPreFadeInEvent.AddListener(() => fades.Add("in"));

			var element = elementObject.AddComponent<ViewElementFade>();
			element.FadeOnStateChanged = true;
			return element;
		}

		[Fact]
		public void AShownElementIsHiddenAndShownAgainWhenTheDisplayModeChanges()
		{
			var manager = CreateDisplayStateManager();
			var fades = new List<string>();
			GameObject visuals;
			var element = CreateElement(fades, out visuals);
			try
			{
				element.OnToggle(true);

				manager.ChangeMode(DisplayModeType.PoliticalMode);

				Assert.Equal(new[] { "out", "in" }, fades);
				Assert.True(visuals.activeSelf);
			}
			finally
			{
				Object.DestroyImmediate(element.gameObject);
				Object.DestroyImmediate(manager.gameObject);
			}
		}

		[Fact]
		public void HiddenAndDisabledElementsIgnoreDisplayStateChanges()
		{
			var manager = CreateDisplayStateManager();
			var fades = new List<string>();
			GameObject visuals;
			var element = CreateElement(fades, out visuals);
			try
			{
				// Never toggled on: the change is not shown.
				manager.ChangeMode(DisplayModeType.PoliticalMode);
				Assert.Empty(fades);

				// Disabling discards the element, which stops it following the display state.
				element.OnToggle(true);
				element.gameObject.SetActive(false);
				manager.ChangeMode(DisplayModeType.StandardMode);
				Assert.Empty(fades);
			}
			finally
			{
				Object.DestroyImmediate(element.gameObject);
				Object.DestroyImmediate(manager.gameObject);
			}
		}
	}
}
