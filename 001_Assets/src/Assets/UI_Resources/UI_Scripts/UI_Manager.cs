using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Assets.Code.Components.Interface;
using Assets.Code.Components.Interface.ScriptableObjects;
using Assets.UI_Resources.UI_Scripts.Panels.ToolTip;
using Prosper;
using Prosper.Attributes.Cards;
using Prosper.Board;
using Prosper.Entities.Empires;
using Prosper.Entities.Outposts;
using Starborne.GameRules.Structures;
using Starborne.Settings;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts
{
	/// <summary>
	/// Scene-wide interface services: the canvas, the loading screen, the input-blocking panel,
	/// the hover tooltip and the interaction locks, plus the static rich-text formatters the panels
	/// build their labels with (colour styles, monospace, resource icons and costs, tooltips).
	/// </summary>
	public class UI_Manager : SingletonSerializedMonoBehaviour<UI_Manager>
	{
		/// <summary>
		/// The layers panels are sorted into, from the bottom of the canvas to the top.
		/// </summary>
		public enum SortingLayers
		{
			Main,
			Side,
			Anchored,
			Exclusive,
			ExclusiveWithCellSelection,
			Dialog,
			Tutorial
		}

		/// <summary>
		/// How a value is compared with the value it must stay within: Less reads "value &lt;
		/// other".
		/// </summary>
		public enum CompareOp
		{
			Less,
			LessEqual,
			More
		}

		private const string ResourceIconFormat = "<sprite=\"ResIcons\" name=\"{0}\">";
		private const string ValueFormat = "{0}\u00A0<mspace=2.5em>{1}</mspace>";
		private const string TooltipLinkFormat = "<link=\"tooltip({0})\">{1}</link>";
		private const string StyleClose = "</style>";
		private const string NegativeOpen = "<style=\"negative\">";

		[Header("Canvas")]
		public Canvas Canvas;
		public CanvasScaler CanvasScaler;
		/// <summary>
		/// True when the canvas is a screen-space overlay, whose coordinates are screen
		/// coordinates.
		/// </summary>
		public bool IsOverlay = true;
		public float ScreenBorderPadding = 20f;

		[Header("Colours")]
		public StateColorSchemes MasterStateColorSchemes;
		public ColorScheme DefaultColorScheme;

		[Header("Loading")]
		public GameObject LoadingScreen;
		public TextMeshProUGUI LoadingScreenLabel;
		public GenericLoading PlaceableLoadingDialogPrefab;
		public GameObject InputBlockingPanel;

		[Header("Tooltips")]
		public HoverTooltipWidget HoverTooltip;
		public HoverBillboardWidget HoverBillboard;

		[Header("Interaction Locks")]
		public bool PreventBoardInteractions;
		public bool PreventCustomLeftClickInteractions;
		public bool PreventCustomRightClickInteractions;
		public bool PreventCustomMiddleClickInteractions;

		private string _tooltipText;
		private GenericLoading _placeableLoadingDialog;

		/// <summary>
		/// True only while every mouse button's custom click handling is locked.
		/// </summary>
		public bool PreventAllCustomInteractions
		{
			get { return PreventCustomLeftClickInteractions && PreventCustomRightClickInteractions && PreventCustomMiddleClickInteractions; }
		}

		public bool HoverTooltipActive { get; private set; }

		/// <summary>
		/// The UI scale and the display settings the settings panel saved are applied at start;
		/// with none saved, the scale and the screen stay as they are.
		/// </summary>
		protected void Start()
		{
			CanvasScaler.scaleFactor = PlayerPrefs.GetFloat("uiScale", CanvasScaler.scaleFactor);
			if (File.Exists(SettingsPanel.DisplayConfigFileName))
			{
				DisplaySettingsManager.Instance.Load(SettingsPanel.DisplayConfigFileName);
				DisplaySettingsManager.Instance.ApplySettings();
			}
		}

		#region Loading

		public void ShowLoadingScreen(string text)
		{
			if (LoadingScreenLabel != null)
				LoadingScreenLabel.text = text;

			if (LoadingScreen != null)
				LoadingScreen.SetActive(true);
		}

		public void HideLoadingScreen()
		{
			if (LoadingScreen != null)
				LoadingScreen.SetActive(false);
		}

		/// <summary>
		/// Shows one loading dialog under parent; a dialog already showing is moved there and
		/// given the new text.
		/// </summary>
		public void ShowPlaceableLoadingDialog(Transform parent, string text)
		{
			if (_placeableLoadingDialog == null)
				_placeableLoadingDialog = Instantiate(PlaceableLoadingDialogPrefab);

			_placeableLoadingDialog.transform.SetParent(parent, false);
			_placeableLoadingDialog.gameObject.SetActive(true);
			_placeableLoadingDialog.Setup(string.IsNullOrEmpty(text) ? "Loading..." : text);
		}

		public void HidePlaceableLoadingDialog()
		{
			if (_placeableLoadingDialog == null)
				return;

			Destroy(_placeableLoadingDialog.gameObject);
			_placeableLoadingDialog = null;
		}

		public void ToggleInputBlockingPanel(bool state)
		{
			InputBlockingPanel.SetActive(state);
		}

		#endregion

		#region Hover Tooltip

		public void ShowHoverTooltip(string text, AttachedCard card = null, HoverTooltipWidget.Anchoring anchoring = HoverTooltipWidget.Anchoring.Auto, float minWidth = 0f, Empire avatar = null)
		{
			_tooltipText = text;
			HoverTooltipActive = true;

			if (HoverTooltip == null)
				return;

			HoverTooltip.Label.text = text;
			HoverTooltip.SetupCard(card);
			HoverTooltip.SetupAvatar(avatar);
			HoverTooltip.SetMinWidth(minWidth);
			HoverTooltip.gameObject.SetActive(true);
			PlaceHoverTooltip();

			if (anchoring == HoverTooltipWidget.Anchoring.Auto)
				HoverTooltip.AutoAlignment(Input.mousePosition);
			else
				HoverTooltip.SetAlignment(anchoring);

			HoverTooltip.OnToggle(true);
		}

		/// <summary>
		/// Text-only tooltip whose text is laid out at PrefferedTextWidth.
		/// </summary>
		public void ShowHoverTooltip(string text, HoverTooltipWidget.Anchoring Anchoring, float PrefferedTextWidth)
		{
			if (HoverTooltip != null)
				HoverTooltip.TextLayoutElement.preferredWidth = PrefferedTextWidth;

			ShowHoverTooltip(text, null, Anchoring);
		}

		/// <summary>
		/// Changes the text of the tooltip showing, without moving or re-aligning it.
		/// </summary>
		public void SetHoverTooltipText(string text)
		{
			_tooltipText = text;

			if (HoverTooltip != null)
				HoverTooltip.Label.text = text;
		}

		public string GetTooltipText()
		{
			return _tooltipText;
		}

		public void HideHoverTooltip()
		{
			// Nothing to do when no tooltip shows; this runs every frame from some callers.
			if (!HoverTooltipActive)
				return;

			HoverTooltipActive = false;
			_tooltipText = null;

			if (HoverTooltip != null)
				HoverTooltip.OnToggle(false);
		}

		/// <summary>
		/// The tooltip follows the pointer while it shows.
		/// </summary>
		protected void LateUpdate()
		{
			if (HoverTooltipActive && HoverTooltip != null)
				PlaceHoverTooltip();
		}

		private void PlaceHoverTooltip()
		{
			HoverTooltip.transform.position = UI_Camera.ToWorld(Input.mousePosition);
		}

		#endregion

		#region Text Formatters

		public static string Primary(string text)
		{
			return text.Primary();
		}

		public static string Secondary(string text)
		{
			return text.Secondary();
		}

		public static string Ternary(string text)
		{
			return text.Ternary();
		}

		public static string Positive(string text)
		{
			return text.Positive();
		}

		public static string Negative(string text)
		{
			return text.Negative();
		}

		public static string Monospace(string text, float width)
		{
			return text.Monospace(width);
		}

		/// <summary>
		/// The opening tag of the positive or negative style; the caller closes it.
		/// </summary>
		public static string PosNeg(bool positive)
		{
			return positive.PosNeg();
		}

		public static string PosNeg(bool positive, string text)
		{
			return positive.PosNeg(text);
		}

		/// <summary>
		/// The text as it is when ok holds, in the negative style otherwise.
		/// </summary>
		public static string DefNeg(bool ok, string text)
		{
			return ok ? text : text.Negative();
		}

		/// <summary>
		/// The opening tag of the primary style when true and of the secondary style when false;
		/// the caller closes it.
		/// </summary>
		public static string PriSec(bool primary)
		{
			return primary ? "<style=\"primary\">" : "<style=\"secondary\">";
		}

		/// <summary>
		/// Starts text at indent percent of the line width, e.g. 22 for the second of four
		/// columns.
		/// </summary>
		public static string Indent(string text, float indent)
		{
			return "<indent=" + indent.ToString(CultureInfo.InvariantCulture) + "%>" + text + "</indent>";
		}

		/// <summary>
		/// Fills format with the icon as {0} and the value as {1}.
		/// </summary>
		public static string Format(string icon, int value, string format)
		{
			return string.Format(format, icon, value);
		}

		/// <summary>
		/// Shows the value after the icon, in style when state holds.
		/// </summary>
		public static string FormatWithState(bool state, string icon, int value, string format = ValueFormat, string style = NegativeOpen)
		{
			return state
				? string.Format(format, icon, style + value + StyleClose)
				: string.Format(format, icon, value);
		}

		/// <summary>
		/// Writes "required (available)", the required value in trueOpen's style when available
		/// compares to required by compareOp and in falseOpen's style otherwise.
		/// </summary>
		public static string FormatWithColorTag(double available, double required, CompareOp compareOp, string trueOpen, string falseOpen)
		{
			var open = Compare(available, required, compareOp) ? trueOpen : falseOpen;
			return open + required.ToString(CultureInfo.InvariantCulture) + StyleClose + " (" + available.ToString(CultureInfo.InvariantCulture) + ")";
		}

		public static string ResIcon(ResourceType type)
		{
			return string.Format(ResourceIconFormat, ResourceName(type));
		}

		/// <summary>
		/// Metal, gas and crystal of res, each after its icon; with materialsIndents, entry i
		/// starts at indent i.
		/// </summary>
		public static string Mat(DynamicResource res, string separator = " ", float[] materialsIndents = null)
		{
			var entries = MaterialTypes.Select(type => Format(ResIcon(type), (int) res[type], ValueFormat));
			return Join(entries, separator, materialsIndents);
		}

		/// <summary>
		/// Like Mat, but each entry opens with open when res's amount compares to compareTo's by
		/// compareOp and with overrideOpen otherwise, e.g. a cost below the stock in open's style
		/// and the rest in the negative style.
		/// </summary>
		public static string MatState(DynamicResource res, DynamicResource compareTo, CompareOp compareOp = CompareOp.Less, string separator = " ",
			float[] materialsIndents = null, string open = "", string overrideOpen = NegativeOpen, string label = "")
		{
			var entries = MaterialTypes.Select(type => State(res[type], compareTo[type], compareOp, open, overrideOpen, ResIcon(type)));
			return label + Join(entries, separator, materialsIndents);
		}

		/// <summary>
		/// MatState with labor as the fourth entry, compared with currentDeuterium.
		/// </summary>
		public static string ResState(DynamicResource res, DynamicResource current, double currentDeuterium, CompareOp compareOp = CompareOp.Less, string separator = " ",
			float[] materialsIndents = null, string open = "", string overrideOpen = NegativeOpen)
		{
			var entries = MaterialTypes.Select(type => State(res[type], current[type], compareOp, open, overrideOpen, ResIcon(type)))
				.Concat(new[] { State(res.Deuterium, currentDeuterium, compareOp, open, overrideOpen, ResIcon(ResourceType.Labor)) });
			return Join(entries, separator, materialsIndents);
		}

		/// <summary>
		/// Every resource of res that is above zero, labor first, each after its icon.
		/// </summary>
		public static string Res(DynamicResource res)
		{
			var entries = new[] { ResourceType.Labor }.Concat(MaterialTypes)
				.Where(type => (int) res[type] > 0)
				.Select(type => Format(ResIcon(type), (int) res[type], ValueFormat));
			return string.Join(" ", entries);
		}

		/// <summary>
		/// The harvest rates above zero, each after its resource icon; liquid is labor.
		/// </summary>
		public static string Harvest(HarvestValue value)
		{
			var rates = new[]
			{
				new KeyValuePair<ResourceType, double>(ResourceType.Labor, value.LQ),
				new KeyValuePair<ResourceType, double>(ResourceType.Metal, value.MR),
				new KeyValuePair<ResourceType, double>(ResourceType.Gas, value.GR),
				new KeyValuePair<ResourceType, double>(ResourceType.Crystal, value.CR)
			};

			return string.Join(" ", rates.Where(rate => rate.Value > 0)
				.Select(rate => ResIcon(rate.Key) + "\u00A0" + rate.Value.ToString("0.##", CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// One line per card of load (card id to amount): "2x Name".
		/// </summary>
		public static string GetRequiredCardAmountString(Dictionary<int, int> load)
		{
			var builder = new StringBuilder();
			foreach (var entry in load)
			{
				var card = CardHandler.GetCardWithId(entry.Key);
				builder.Append('\n').Append(entry.Value).Append("x ").Append(card != null ? card.Name : entry.Key.ToString());
			}

			return builder.Length > 0 ? builder.ToString(1, builder.Length - 1) : string.Empty;
		}

		/// <summary>
		/// The title, then the commodities the outpost's recipe for level needs, or only the title
		/// when the recipe needs none.
		/// </summary>
		public static string GetOutpostRecipeString(OutpostType type, int level, string title)
		{
			var recipe = OutpostRules.GetDefinition(type).GetUpgradeRecipeAtLevel(level);
			var commodities = GetRequiredCardAmountString(recipe.GetDictionary());

			return commodities.Length > 0 ? title + "\n" + commodities : title;
		}

		/// <summary>
		/// Makes text show tooltip on hover: the tooltip travels in the link id, the quotes and
		/// brackets its tag cannot hold escaped, which DecodeTooltip turns back.
		/// </summary>
		public static string AddTooltip(string text, string tooltip)
		{
			return string.Format(TooltipLinkFormat, WebUtility.HtmlEncode(tooltip ?? string.Empty), text);
		}

		public static string DecodeTooltip(string text)
		{
			return WebUtility.HtmlDecode(text);
		}

		#endregion

		private static readonly ResourceType[] MaterialTypes = { ResourceType.Metal, ResourceType.Gas, ResourceType.Crystal };

		private static string ResourceName(ResourceType type)
		{
			switch (type)
			{
				case ResourceType.Metal: return "Metal";
				case ResourceType.Gas: return "Gas";
				case ResourceType.Crystal: return "Crystal";
				default: return "Labor";
			}
		}

		private static bool Compare(double value, double other, CompareOp compareOp)
		{
			switch (compareOp)
			{
				case CompareOp.Less: return value < other;
				case CompareOp.LessEqual: return value <= other;
				default: return value > other;
			}
		}

		private static string State(double value, double other, CompareOp compareOp, string open, string overrideOpen, string icon)
		{
			var style = Compare(value, other, compareOp) ? open : overrideOpen;
			var amount = string.IsNullOrEmpty(style) ? ((int) value).ToString() : style + (int) value + StyleClose;
			return string.Format(ValueFormat, icon, amount);
		}

		private static string Join(IEnumerable<string> entries, string separator, float[] indents)
		{
			if (indents == null)
				return string.Join(separator, entries);

			var builder = new StringBuilder();
			var i = 0;
			foreach (var entry in entries)
			{
				if (i < indents.Length)
					builder.Append("<pos=").Append(indents[i].ToString(CultureInfo.InvariantCulture)).Append("%>");
				else if (i > 0)
					builder.Append(separator);

				builder.Append(entry);
				i++;
			}

			return builder.ToString();
		}
	}
}
