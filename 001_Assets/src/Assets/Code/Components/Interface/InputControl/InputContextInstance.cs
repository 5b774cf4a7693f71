/*
 * Pairs a stacked input context with the input events saved for it.
 */
using System.Collections.Generic;
using TeamUtility.IO;

namespace Assets.Code.Components.Interface.InputControl
{
  public class InputContextInstance
  {
    public InputContext ActiveContext;
    public List<InputEvent> InstanceEventList;
  }
}
