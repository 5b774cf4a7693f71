/*
 * Combines the structure-type, cell, owner and target-type contexts and adds a supplying Station
 * and a Level. This Level is declared here and is not inherited from ILevelContext.
 */
using Prosper.Entities.Outposts;
using Prosper.Entities.Stations;

namespace Prosper.Attributes.Effects.Context
{
	public interface IOutpostContext :  IStructureTypeContext, IContext, ICellContext, IOwnerContext, ITargetTypeContext
	{
        Station Supplier { get; }
        int Level { get; }
	}
}
