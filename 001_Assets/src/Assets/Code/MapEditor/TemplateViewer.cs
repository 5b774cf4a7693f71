/*
 * Binds one system template to the ID label, name field and type dropdown. The change handlers
 * write edits back onto that template and save all templates through SystemTemplateManager only
 * when the value actually differs.
 */
using Assets.Code.MapEditor.Templates;
using Starborne.Commons.Board.Galaxy;
using TMPro;
using UnityEngine;

namespace Assets.Code.MapEditor
{
	public class TemplateViewer : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI _idField;
		[SerializeField] private TMP_Dropdown _typeDropDown;
		[SerializeField] private TMP_InputField _nameInput;
		private ASystemTemplate _currentTemplate;
		public void Display(ASystemTemplate template)
		{
			_currentTemplate = template;
			_idField.text = template.ID.ToString();
			_nameInput.text = template.Name;
			_typeDropDown.value = (int) template.Type;
		}
		public void OnTypeChanged(int typeId)
		{
			SystemType type = (SystemType) typeId;
			if (type != _currentTemplate.Type)
			{
				_currentTemplate.Type = type;
				SystemTemplateManager.SaveTemplates();
			}
		}
		public void OnNameChanged(string name)
		{
			// An empty name is ignored, so the template keeps its previous name.
			if (name.Length == 0)
			{
				return;
			}
			if (!name.Equals(_currentTemplate.Name))
			{
				_currentTemplate.Name = name;
				SystemTemplateManager.SaveTemplates();
			}
		}
	}
}
