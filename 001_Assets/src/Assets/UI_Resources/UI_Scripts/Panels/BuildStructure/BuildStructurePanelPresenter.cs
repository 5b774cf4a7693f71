/*
 * Fills a build panel for a target board cell, using the player's selected formation and the
 * station that formation sits on. Setup first checks that the formation holds an industrial fleet
 * and that the local player owns that station. It then branches to one of three views: an existing
 * outpost, a new station, or a list of buildable outposts whose toggles redraw the details. The
 * fields _cell, _fromStation, _structureListItems and _currentStructureType are filled during
 * setup and read later by the click handlers, so Setup must run before any button is pressed. Each
 * handler turns the shown choice into a move action through UnitSelectionHandler and executes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Code;
using Assets.UI_Resources.UI_Scripts.Handlers;
using Prosper;
using Prosper.Attributes;
using Prosper.Attributes.Materials;
using Prosper.Board;
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;
using Prosper.GamePieces.Structures;
using DravaRix;
using DravaRix.UnityExtensions;
using Starborne;
using Starborne.Commons.Attributes.Calculators;
using Starborne.Commons.Events;
using Starborne.Commons.Events.Movers;
using Starborne.GameRules.Structures;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.UI_Resources.UI_Scripts.Panels.BuildStructure
{
  /// <summary>
  ///   This presenter handles setting up the panel for displaying information about structures that can be constructed or
  ///   reclaimed.
  /// </summary>
  public partial class BuildStructurePanelPresenter : MonoBehaviour
  {
    private BuildStructurePanel _view;
    /// <summary>
    /// Looks up the sibling BuildStructurePanel on first access and caches it, so later accesses
    /// skip GetComponent.
    /// </summary>
    public BuildStructurePanel View { get { return _view ?? ( _view = GetComponent<BuildStructurePanel>() ); } }

    /// <summary>
    /// Horizontal offsets for the resource columns passed to UI_Manager.ResState; entry 4 also
    /// positions the travel-time suffix in the cost and refund labels.
    /// </summary>
    private static readonly float[] _materialsIndents = new float[] { 0.1f, 20f, 40f, 60f, 72f };

    private Cell _cell;
    /// <summary>
    /// Formation read from UnitSelectionHandler during Setup; Setup stops with an exception unless
    /// it contains an industrial fleet.
    /// </summary>
    private Formation _selectedFleets;
    /// <summary>
    /// Station at the formation's own position, not at the target cell; its stock is the base for
    /// cost colouring and its position is the start of travel-time estimates.
    /// </summary>
    private Station _fromStation;
    /// <summary>
    /// One entry per outpost type currently listed; cleared and refilled on every rebuild, and
    /// searched by toggle state in the handlers.
    /// </summary>
    private List<StructureListItem> _structureListItems = new List<StructureListItem>();
    /// <summary>
    /// Either Station from Setup or the type of the toggled list item; the click handlers use it to
    /// choose between building a station and an outpost. The existing-outpost branch leaves it
    /// unchanged.
    /// </summary>
    private StructureType _currentStructureType;

    /// <summary>
    /// Configures the panel to display information about the structure being built at the target cell
    /// If no structure is specified, then the first available will be selected
    /// </summary>
    /// <param name="targetCell"></param>
    /// <param name="chosenType"></param>
    public void Setup( Cell targetCell, StructureType chosenType = ( StructureType ) 14 )
    {
      _selectedFleets = UnitSelectionHandler.Formation;

      // Throws when nothing is selected or no fleet in the selection is Industrial, so callers
      // must only open the panel for a formation that can build.
      if ( _selectedFleets == null || _selectedFleets.Any( f => f.Type == UnitType.Industrial ) == false )
      {
        throw new InvalidOperationException(
            "The BuildStructurePanel should not be accessible if there is no formation, or if there is no industrial fleet selected." );
      }

      // A null station here is caught by the ownership check that follows.
      _fromStation = Cell.At( _selectedFleets.Position ).Station;

      if ( _fromStation == null || _fromStation.Owner != Player.Me )
      {
        throw new InvalidOperationException(
            "The BuildStructurePanel should not be accessible if there is no station being operated from, or if the user is not the owner of the station." );
      }

      // Station buttons start hidden on every Setup; only SetupNewStation turns them back on, so
      // they do not linger from an earlier station view.
      View.ShowConstructStationButtons( false );

      _cell = targetCell;

      // An outpost already on the cell takes priority over chosenType: the list is hidden and the
      // upgrade/downgrade view is drawn instead.
      if ( _cell.HasOutpost )
      {
        View.ToggleStructureList( false );
        SetupExistingOutpost();
      }
      else if ( chosenType == StructureType.Station )
      {
        _currentStructureType = chosenType;
        View.ToggleStructureList( false );
        SetupNewStation();
      }
      else
      {
        View.ToggleStructureList( true );
        // Any other chosenType, the default included, is only a preferred selection; the list
        // falls back to its first item when that type is not offered here.
        SetupForNewStructure( chosenType );
      }
    }

    /// <summary>
    /// Rebuilds the list from the cell's buildable types, skipping Station and any type the source
    /// station cannot build. Turning a toggle on fires OnListItemToggled, which draws the details;
    /// if no item is listed, nothing is selected and the detail area keeps its earlier contents.
    /// </summary>
    private void SetupForNewStructure( StructureType typeToSelect )
    {
      View.ClearStructureList();
      // Clears the tracked items together with the view's list, so lookups by toggle state only
      // see items from this rebuild.
      _structureListItems.Clear();

      foreach ( var structure in _cell.BuildableStructures )
      {
        if ( structure == StructureType.Station
             || ( structure != StructureType.Station && _fromStation.CanBuild( structure ) == false ) )
        {
          continue;
        }

        var listItem = View.CreateStructureListItem();
        listItem.Setup( structure );
        // Sharing the view's toggle group lets only one item be on at a time, which the
        // SingleOrDefault lookups in the handlers depend on.
        listItem.Toggle.group = View.StructureToggleGroup;
        listItem.Toggle.onValueChanged.AddListener( OnListItemToggled );
        _structureListItems.Add( listItem );
      }

      // Example: with items for types A and B and a typeToSelect matching neither, this returns
      // null and the fallback below selects A.
      var selectedListItem = _structureListItems.FirstOrDefault( sli => sli.Type == typeToSelect );

      if ( selectedListItem == null )
      {
        selectedListItem = _structureListItems.FirstOrDefault();
      }

      if ( selectedListItem != null )
      {
        // Setting isOn raises onValueChanged, which is what actually draws the selected
        // structure's details.
        selectedListItem.Toggle.isOn = true;
      }
    }

    /// <summary>
    /// Runs for every change in the group, including an item being switched off; it reads the
    /// group's current state instead of the isOn argument, and does nothing while no item is on.
    /// </summary>
    public void OnListItemToggled( bool isOn )
    {
      var selectedListItem = _structureListItems.SingleOrDefault( sli => sli.Toggle.isOn );

      if ( selectedListItem != null )
      {
        _currentStructureType = selectedListItem.Type;
        SetupSelectedStructure( _currentStructureType );
      }
    }


    private void SetupSelectedStructure( StructureType type )
    {
      // Station is drawn separately; every other structure type is cast to OutpostType by its
      // value.
      if ( type == StructureType.Station )
      {
        SetupNewStation();
      }
      else
      {
        SetupOutpost( ( OutpostType ) type );
      }
    }

    /// <summary>
    /// Shows the new-station view: hides the outpost status, level and downgrade controls, then
    /// lists the recipe's materials against the player's inventory and compares cargo capacity and
    /// unused expansion points with the costs.
    /// </summary>
    private void SetupNewStation()
    {
      View.StatusHeaderPanel.SetActive( false );
      View.StructureLevelLabel.gameObject.SetActive( false );
      View.ActionsBottom.SetActive( false );
      View.DowngradeButton.gameObject.SetActive( false );

      View.ShowConstructStationButtons( true );

      // The name is fixed text here, whereas the outpost views take it from a definition.
      View.StructureName.text = "Station";
      View.StructureFlavor.text = string.Empty;
      SetDescription( StructureType.Station );

      View.OperateButtonText.text = "Construct";
      View.OperateCostLabel.text = "Construction Costs";

      //show the construction costs
      var recipe = StationRules.GetRecipe( 0 );
      // Materials and resource cost both come from this single recipe.
      var matStats = recipe.materials;

      View.MaterialsValues.text = string.Empty;

      if ( matStats.Count > 0 )
      {
        var sb = new StringBuilder();

        foreach ( var stat in matStats )
        {
          var currentMat = Player.Me.Inventory.GetCardCount( stat.id );
          // Each line shows the card link, then owned/required counts; unlike the outpost views,
          // nothing is coloured red when the player is short.
          sb.AppendLine( string.Format( "{0} ({1}/{2})",
              UI_LinkFormatHelper.GetViewCardString( stat.id ), currentMat, stat.amount ) );
        }

        View.MaterialsValues.text = sb.ToString();
      }
      else
      {
        View.MaterialsValues.text = "None";
      }

      var formation = UnitSelectionHandler.Formation;
      // Capacity is floored, so 12.7 shows and compares as 12; with no formation it is 0.
      var formationCargoCapacity = formation == null ? 0 : Math.Floor( formation.CargoCapacity );
      var resources = recipe.GetResourceCost();
      // The positive or negative style is picked by comparing capacity with the recipe's resource
      // total using CompareOp.More.
      View.RequiredCargoValue.text = UI_Manager.FormatWithColorTag( formationCargoCapacity, resources.Total,
          UI_Manager.CompareOp.More, "<style=\"positive\">", "<style=\"negative\">" );
      View.OperateResources = resources;

      View.ExpansionPointsValue.text = UI_Manager.FormatWithColorTag( Math.Floor( Player.Me.Empire.ExpansionPointsUnused ),
          StationRules.Current.ExpansionPointCost, UI_Manager.CompareOp.More, "<style=\"positive\">", "<style=\"negative\">" );

      // One BuildStation move is built only to test validity, and both construct buttons are
      // enabled from that single result.
      var moveToPosition = BuildStation.Create( formation, _cell.Position, true );
      View.BuildStatioReturnsButton.interactable = ( moveToPosition.IsValid() == MovementValidity.Valid );

      View.BuildStationStaysButton.interactable = ( moveToPosition.IsValid() == MovementValidity.Valid );

      // Uses the three-column layout of SetResourceCost with no travel time, unlike the outpost
      // views.
      SetResourceCost( View.OperateCostValue, resources );
    }

    private void SetupOutpost( OutpostType type )
    {
      // If the cell already holds an outpost, the requested type is ignored.
      if ( _cell.HasOutpost )
      {
        SetupExistingOutpost();
      }
      else
      {
        SetupNewOutpost( type );
      }
    }

    /// <summary>
    /// Shows the localized description of the structure type; a structure type shares its
    /// value with the outpost type.
    /// </summary>
    private void SetDescription( StructureType type )
    {
      SetDescription( (OutpostType)type );
    }

    private void SetDescription( OutpostType type )
    {
      View.StructureDescriptionLabel.text = Prosper.Localization.Localize.OutpostDescription( type );
    }

    /// <summary>
    /// Draws construction details for a new outpost of the given type; resources and materials come
    /// from a BuildOutpost move's cargo rather than from a rules recipe.
    /// </summary>
    private void SetupNewOutpost( OutpostType type )
    {
      View.StatusHeaderPanel.SetActive( false );
      View.StructureLevelLabel.gameObject.SetActive( false );
      View.ActionsBottom.SetActive( false );
      View.UpgradeArrow.gameObject.SetActive( false );
      View.UpgradeTolevelLabel.gameObject.SetActive( false );
      View.DowngradeButton.gameObject.SetActive( false );

      View.OperateButtonText.text = "Construct";
      View.OperateCostLabel.text = "Construction Costs";

      var definition = OutpostRules.GetDefinition( type );
      View.StructureName.text = definition.Name;
      View.StructureFlavor.text = string.Empty;
      SetDescription( type );
      // Shown as a plain number, without the colouring the station view applies to expansion
      // points.
      View.ExpansionPointsValue.text = OutpostRules.Current.ExpansionPointCost.ToString();

      var formation = UnitSelectionHandler.Formation;
      var moveToPosition = BuildOutpost.Create( formation, type, _cell.Position, _fromStation );
      var resources = moveToPosition.Cargo.Resources;
      var materialCosts = moveToPosition.Cargo.Cards.Load;

      View.MaterialsValues.text = string.Empty;

      if ( materialCosts.Count > 0 )
      {
        var sb = new StringBuilder();

        foreach ( var cost in materialCosts )
        {
          var ownedCardCount = Player.Me.Inventory.GetCardCount( cost.Key );
          var requiredCardCost = cost.Value.ToString();

          // Example: owning 2 of a card that needs 5 gives "(2/5)" with the 5 in red; owning 5 or
          // more leaves it plain.
          if ( ownedCardCount < cost.Value )
          {
            requiredCardCost = cost.Value.ToString().Color( Color.red.ToStringHexRGBA() );
          }

          sb.AppendLine( string.Format( "{0} ({1}/{2})",
              UI_LinkFormatHelper.GetViewCardString( cost.Key ), ownedCardCount, requiredCardCost ) );
        }

        View.MaterialsValues.text = sb.ToString();
      }
      else
      {
        View.MaterialsValues.text = "None";
      }

      var formationCargoCapacity = formation == null ? 0 : Math.Floor( formation.CargoCapacity );
      var requiredCargoAmountText = resources.Total.ToString();

      // Example: a capacity of 40 against a total of 55 renders "40/55" with 55 in red.
      if ( formationCargoCapacity < resources.Total )
      {
        requiredCargoAmountText = resources.Total.ToString().Color( Color.red.ToStringHexRGBA() );
      }

      View.RequiredCargoValue.text = string.Format( "{0}/{1}", formationCargoCapacity, requiredCargoAmountText );
      SetResourceCostsWithMoverWithTime( View.OperateCostValue, resources, moveToPosition );
      // Only the single operate button is gated here; the station view gates two buttons.
      View.OperateButton.interactable = moveToPosition.IsValid() == MovementValidity.Valid;
    }

    /// <summary>
    /// Shows the outpost on the cell with two actions: operate (upgrade or repair) and downgrade
    /// (one level down, or recycle at level 1). Costs and times come from OutpostUpgrade moves
    /// built for the chosen types, and refunds are the value given up times the reclamation scale.
    /// </summary>
    private void SetupExistingOutpost()
    {
      var maxLevel = OutpostRules.GetMaxOutpostLevel();

      var outpost = _cell.Outpost;
      View.StructureName.text = outpost.Name;
      View.StructureFlavor.text = string.Empty;

      // The status header appears only while the outpost is not operational.
      View.StatusHeaderPanel.SetActive( outpost.IsOperational == false );
      View.StructureLevelLabel.gameObject.SetActive( true );
      View.StructureLevelLabel.text = string.Format( "<#ffffff88>Current Level:</color> {0} of {1}", outpost.Level, maxLevel );

      var canUpgrade = outpost.Level < maxLevel;
      // The arrow and target label appear only if a higher level exists and the outpost works; the
      // target text itself is written in the Upgrade branch below.
      View.UpgradeArrow.gameObject.SetActive( canUpgrade && outpost.IsOperational );
      View.UpgradeTolevelLabel.gameObject.SetActive( canUpgrade && outpost.IsOperational );

      // Defaults for the two move types; the repair and level-1 branches below replace them.
      var upgradeType = OutpostUpgradeType.Upgrade;
      var downgradeType = OutpostUpgradeType.Downgrade;

      // At max level only the repair branch can run, so otherwise the operate labels keep whatever
      // text they had before.
      if ( outpost.Level < maxLevel || outpost.IsDamaged )
      {
        // IsOperational is tested first, so the Repair labels and Repair move type apply only to a
        // damaged outpost that is not operational.
        if ( outpost.IsOperational )
        {
          View.OperateButtonText.text = "Upgrade";
          View.OperateCostLabel.text = "Upgrade Costs";
          View.UpgradeTolevelLabel.text = ( outpost.Level + 1 ).ToString();
        }

        else if ( outpost.IsDamaged )
        {
          upgradeType = OutpostUpgradeType.Repair;
          View.OperateButtonText.text = "Repair";
          View.OperateCostLabel.text = "Repair Costs";
        }
        else if ( outpost.IsInoperational )
        {
          View.OperateButtonText.text = string.Empty;
          View.OperateCostLabel.text = string.Empty;
        }
      }
      // The bottom actions and the downgrade button are always shown for an existing outpost;
      // whether they can be pressed is set at the end from move validity.
      View.ActionsBottom.SetActive( true );

      View.DowngradeButton.gameObject.SetActive( true );

      // Example: level 3 offers Downgrade to 2; level 1 offers Recycle with target 0.
      if ( outpost.Level > 1 )
      {
        View.DowngradeButtonText.text = "Downgrade";
        View.DowngradeCostLabel.text = "Downgrade Refund";
        View.DowngradeTolevelLabel.gameObject.SetActive( true );
        View.DowngradeTolevelLabel.text = ( outpost.Level - 1 ).ToString();
      }
      else
      {
        downgradeType = OutpostUpgradeType.Recycle;
        View.DowngradeButtonText.text = "Recycle";
        View.DowngradeCostLabel.text = "Recycle Refund";
        View.DowngradeTolevelLabel.text = "0";
      }

      SetDescription( outpost.Type );

      var def = OutpostRules.GetDefinition( outpost.OPType );
      var recipe = def.GetUpgradeRecipeAtLevel( outpost.Level );

      View.ExpansionPointsValue.text = "None";

      var formation = UnitSelectionHandler.Formation;
      // This operate move supplies the materials, resources and travel time shown, and its
      // validity enables the operate button.
      var moveToPosition = OutpostUpgrade.Create( formation, upgradeType, outpost );
      var materialCosts = moveToPosition.Materials.Load;

      View.MaterialsValues.text = string.Empty;

      if ( materialCosts.Count > 0 )
      {
        var sb = new StringBuilder();

        foreach ( var cost in materialCosts )
        {
          var ownedCardCount = Player.Me.Inventory.GetCardCount( cost.Key );
          var requiredCardCost = cost.Value.ToString();

          if ( ownedCardCount < cost.Value )
          {
            requiredCardCost = cost.Value.ToString().Color( Color.red.ToStringHexRGBA() );
          }

          sb.AppendLine( string.Format( "{0} ({1}/{2})",
              UI_LinkFormatHelper.GetViewCardString( cost.Key ), ownedCardCount, requiredCardCost ) );
        }

        View.MaterialsValues.text = sb.ToString();
      }
      else
      {
        View.MaterialsValues.text = "None";
      }

      var resources = moveToPosition.Resources;

      SetResourceCostsWithMoverWithTime( View.OperateCostValue, resources, moveToPosition );

      var formationCargoCapacity = formation == null ? 0 : Math.Floor( formation.CargoCapacity );
      var requiredCargoAmountText = resources.Total.ToString();

      if ( formationCargoCapacity < resources.Total )
      {
        requiredCargoAmountText = resources.Total.ToString().Color( Color.red.ToStringHexRGBA() );
      }

      View.RequiredCargoValue.text = string.Format( "{0}/{1}", formationCargoCapacity, requiredCargoAmountText );

      if ( downgradeType == OutpostUpgradeType.Downgrade )
      {
        // Downgrade refund is the cost for the level below, times the reclamation scale; e.g. a
        // scale of 0.5 on a cost of 100 of one resource shows 50.
        SetResourceRefundWithMover( View.DowngradeCostValue,
            outpost.CostFor( outpost.Level - 1 ) * OutpostRules.GetResourceReclamationScale(), moveToPosition );
      }
      else if ( downgradeType == OutpostUpgradeType.Recycle )
      {
        // Recycle refund uses the outpost's total cost without deuterium, scaled the same way.
        var outpostStats = new OutpostStats( outpost );
        var cost = outpostStats.GetCost().ExceptDeuterium * OutpostRules.GetResourceReclamationScale();
        SetResourceRefundWithMover( View.DowngradeCostValue, cost, moveToPosition );
      }

      View.OperateButton.interactable = moveToPosition.IsValid() == MovementValidity.Valid;

      // A second move of the downgrade type is built only to test validity for the downgrade
      // button; the refund label above takes its travel time from the operate move.
      var downgradeMove = OutpostUpgrade.Create( formation, downgradeType, outpost );
      View.DowngradeButton.interactable = downgradeMove.IsValid() == MovementValidity.Valid;
    }

    /// <summary>
    /// Handler for the two station construct buttons, passing returns on to ConstructStation. No
    /// action is built on a cell with an outpost or any other structure; otherwise the action is a
    /// station or the toggled outpost, depending on _currentStructureType.
    /// </summary>
    public void OperateButtonStationClicked( bool returns )
    {
      IBoxedAction action = null;


      if ( _cell.HasOutpost )
      {
        //nothing can be built on a cell with an outpost; the operate button handles upgrades there
      }
      else if ( _cell.HasStructure == false )
      {
        if ( _currentStructureType == StructureType.Station )
        {
          action = UnitMoveHelper.GetMoveAction<Cell, bool>(
            UnitSelectionHandler.ConstructStation, _cell, returns );
        }
        else
        {
          // Reads the toggled item again instead of _currentStructureType, so the outpost type
          // matches the list's current state.
          var selectedItem = _structureListItems.SingleOrDefault( sli => sli.Toggle.isOn );
          var structureType = selectedItem.Type;
          action = UnitMoveHelper.GetMoveAction<Cell, OutpostType>(
            UnitSelectionHandler.ConstructOutpost, _cell, ( OutpostType ) structureType );
        }
      }

      if ( action != null )
      {
        action.Execute();
      }
    }

    /// <summary>
    /// On an outpost it requests Repair when damaged and Upgrade otherwise; on an empty cell it
    /// builds a station (passing false) or the toggled outpost type.
    /// </summary>
    public void OperateButtonClicked()
    {
      IBoxedAction action = null;

      if ( _cell.HasOutpost )
      {
        var outpost = _cell.Outpost;
        var upgradeType = outpost.IsDamaged == false ? OutpostUpgradeType.Upgrade : OutpostUpgradeType.Repair;
        action = UnitMoveHelper.GetMoveAction<Cell, OutpostUpgradeType>(
            UnitSelectionHandler.SendUpgradeRequest, _cell, upgradeType );
      }
      else if ( _cell.HasStructure == false )
      {
        if ( _currentStructureType == StructureType.Station )
        {
          action = UnitMoveHelper.GetMoveAction<Cell, bool>(
            UnitSelectionHandler.ConstructStation, _cell, false );
        }
        else
        {
          var selectedItem = _structureListItems.SingleOrDefault( sli => sli.Toggle.isOn );
          var structureType = selectedItem.Type;
          action = UnitMoveHelper.GetMoveAction<Cell, OutpostType>(
            UnitSelectionHandler.ConstructOutpost, _cell, ( OutpostType ) structureType );
        }
      }

      if ( action != null )
      {
        action.Execute();
      }
    }

    public void DowngradeButtonClicked()
    {
      var outpost = _cell.Outpost;

      if ( outpost != null )
      {
        // Example: level 2 gives 1 > 0, so Downgrade; level 1 gives 0, so Recycle. This matches
        // the labels set in SetupExistingOutpost.
        var downgradeType = outpost.Level - 1 > 0 ? OutpostUpgradeType.Downgrade : OutpostUpgradeType.Recycle;
        var action = UnitMoveHelper.GetMoveAction<Cell, OutpostUpgradeType>(
            UnitSelectionHandler.SendUpgradeRequest, _cell, downgradeType );
        action.Execute();
      }
    }

    /// <summary>
    /// Formats res against the source station's current resources in three columns, choosing the
    /// positive or negative style through CompareOp.Less.
    /// </summary>
    private void SetResourceCost( TextMeshProUGUI label, DynamicResource res )
    {
      float[] indents = { 0.1f, 36.6f, 73.3f }; 

      label.text = UI_Manager.MatState( res, _fromStation.CurrentResources, UI_Manager.CompareOp.Less, " ", indents,
          "<style=\"positive\">", "<style=\"negative\">" );
    }

    private void SetResourceCostsWithMoverWithTime( TextMeshProUGUI label, DynamicResource res, IMover mover )
    {
      // Estimates travel time for this mover from the source station to the target cell, then
      // appends it after the resource columns.
      var travelTime = TravelTimeCalculator.GetEstimatedTravelTime( _fromStation.Owner, mover, _fromStation.Position, _cell.Position ).GetTravelTime();


      var time = UI_Manager.Indent( " <sprite=\"ResIcons\" name=\"Time\"> "  + travelTime.ToStringAsTime(), _materialsIndents[4] );
      // Compares both the station's stock resources and its deuterium with res.
      label.text = UI_Manager.ResState( res, _fromStation.CurrentResources, _fromStation.CurrentDeuterium, UI_Manager.CompareOp.Less, " ", _materialsIndents, "<style=\"positive\">", "<style=\"negative\">" ) + time;
    }

    private void SetResourceRefundWithMover( TextMeshProUGUI label, DynamicResource res, IMover mover )
    {
      var travelTime = TravelTimeCalculator.GetEstimatedTravelTime( _fromStation.Owner, mover, _fromStation.Position, _cell.Position ).GetTravelTime();
      
      var time = UI_Manager.Indent( " <sprite=\"ResIcons\" name=\"Time\"> " + travelTime.ToStringAsTime(), _materialsIndents[4] );
      // Both style arguments are the positive tag, so refund amounts never get the negative style,
      // whatever the station holds.
      label.text = UI_Manager.ResState( res, _fromStation.CurrentResources, _fromStation.CurrentDeuterium, UI_Manager.CompareOp.Less, " ", _materialsIndents, "<style=\"positive\">", "<style=\"positive\">" ) + time;
    }
  }
}
