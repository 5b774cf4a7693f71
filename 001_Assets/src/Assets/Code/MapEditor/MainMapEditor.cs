/*
 * Unity controller that switches the map editor between panels: template selector, creator,
 * template editor with viewer, map generator and sector editor. Every display or edit action first
 * calls ResetEditor, which clears the presenter and sector editor and deactivates every panel. The
 * action then activates only the panel it needs. Template actions go through
 * SystemTemplateManager, and map file actions go through MapHandler.
 */
using JetBrains.Annotations;
using Starborne.Commons.Board.Galaxy;
using UnityEngine;
using Assets.Code.MapEditor.Templates;
using Assets.Code.MapEditor.Utilities;

namespace Assets.Code.MapEditor
{
  public class MainMapEditor : MonoBehaviour
  {
    private TemplatePresenter _presenter;
    private TemplateViewer _viewer;
    private SystemSelector _selector;
    private EntityTemplateController _controller;
    private SystemCreator _creator;
    private SectorEditor _mapEditor;
    private MapGenerator _mapGenerator;

    public void DisplayGenerator()
    {
      ResetEditor();
      _mapGenerator.gameObject.SetActive(true);
      _mapGenerator.DisplayGenerator();
    }

    public void DisplayAndGenerate(Map map)
    {
      ResetEditor();
      _mapGenerator.gameObject.SetActive(true);
      _mapGenerator.GenerateHeatmap(map);
    }

    public void DisplayMap(Map map)
    {
      ResetEditor();
      _mapEditor.gameObject.SetActive(true);
      _mapEditor.Display(map);
    }

    [UsedImplicitly]
    private void Start()
    {
      SingletonSerializedMonoBehaviour<AssetBundleLoader>.Instance.Init();
      // These lookups must run before ResetEditor deactivates the panels, because FindObjectOfType
      // skips inactive objects. A panel that is not found leaves a null field, which ResetEditor
      // would then dereference.
      _presenter = FindObjectOfType<TemplatePresenter>();
      _viewer = FindObjectOfType<TemplateViewer>();
      _selector = FindObjectOfType<SystemSelector>();
      _controller = FindObjectOfType<EntityTemplateController>();
      _creator = FindObjectOfType<SystemCreator>();
      _mapEditor = FindObjectOfType<SectorEditor>();
      _mapGenerator = FindObjectOfType<MapGenerator>();

      ResetEditor();
    }

    public void DisplaySelector()
    {
      ResetEditor();
      _selector.gameObject.SetActive(true);
      _selector.DisplaySelection(SystemTemplateManager.GetTemplates());
    }

    public void DisplayCreator()
    {
      ResetEditor();
      _creator.gameObject.SetActive(true);
      _creator.Init();
    }

    public void CreateTemplate(ASystemTemplate template)
    {
      SystemTemplateManager.AddTemplate(template);
      ResetEditor();
      // The template is registered first, then opened in the controller and viewer.
      EditTemplate(template);
    }

    public void DeleteTemplate(ASystemTemplate template)
    {
      // Removes the template without resetting the panels or calling SaveTemplates.
      SystemTemplateManager.RemoveTemplate(template.ID);
    }

    public void EditTemplate(ASystemTemplate template)
    {
      ResetEditor();
      _controller.gameObject.SetActive(true);
      _controller.LoadTemplate(template);

      _viewer.gameObject.SetActive(true);
      _viewer.Display(template);
    }

    public void ResetEditor()
    {
      _presenter.Clear();

      _viewer.gameObject.SetActive(false);
      _selector.gameObject.SetActive(false);
      _controller.gameObject.SetActive(false);
      _creator.gameObject.SetActive(false);
      _mapGenerator.gameObject.SetActive(false);
      _mapEditor.Clear();
      _mapEditor.gameObject.SetActive(false);
    }

    public void SaveAndReset()
    {
      Save();
      ResetEditor();
    }

    public void Save()
    {
      SystemTemplateManager.SaveTemplates();
    }

    public void OnOpenMapPressed()
    {
      // DisplayMap is handed to MapHandler as the callback; when it runs, it resets the panels and
      // shows the map in the sector editor.
      MapHandler.Instance.OpenMap(DisplayMap);
    }

    public void NewMapPressed()
    {
      MapHandler.Instance.NewMap(DisplayMap);
    }

    public void SaveMap()
    {
      MapHandler.Instance.Save();
    }

    public void SaveMapAs()
    {
      MapHandler.Instance.SaveAs();
    }
  }
}
