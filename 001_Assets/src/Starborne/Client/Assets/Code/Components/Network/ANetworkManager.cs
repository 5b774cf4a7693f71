/*
 * Builds typed response objects from byte-keyed parameter dictionaries by reflection, and reads a
 * byte code from an attribute on a response type, for derived network managers.
 */
using Starborne.Shared.Commons.Responses.Attributes;
using System;
using System.Collections.Generic;

namespace Starborne.Client.Assets.Code.Components.Network {

  public abstract class ANetworkManager {

    #region Constructor & destructor

    protected ANetworkManager() {
      // Reset runs before the derived constructor's body, so it sees only field initializers.
      Reset();
    }

    #endregion Constructor & destructor

    #region Implementable Info

    public abstract void Reset();

    #endregion Implementable Info

    #region Default Helper Methods

    protected TResponse ToResponseObject<TResponse>(IDictionary<byte, object> parameters) {
      TResponse result = Activator.CreateInstance<TResponse>();
      Type type = typeof(TResponse);
      foreach (System.Reflection.PropertyInfo prop in type.GetProperties()) {
        // Properties without a DataMember attribute are skipped and keep their default value.
        var attrib = Attribute.GetCustomAttribute(prop, typeof(Photon.SocketServer.Rpc.DataMemberAttribute)) as Photon.SocketServer.Rpc.DataMemberAttribute;
        if (attrib == null) { continue; }

        object value;
        parameters.TryGetValue(attrib.Code, out value);

        // A missing key and a key mapped to null are treated alike; required properties throw,
        // optional ones keep the default set by the parameterless constructor.
        if (value == null && !attrib.IsOptional) { throw new ArgumentException(String.Format("Response {0} is missing parameter (code {1})", type.FullName, attrib.Code)); }
        if (value != null) {
          prop.SetValue(result, value, null);
        }
      }

      return result;
    }

    protected Byte GetCodeFor<TResponse, TAttrib>() where TAttrib : ACodeAttribute {
      TAttrib codeAttrib = Attribute.GetCustomAttribute(typeof(TResponse), typeof(TAttrib)) as TAttrib;
      // Throws rather than returning a default code.
      if (codeAttrib == null) { throw new ArgumentException("CodeAttribute not found within class " + typeof(TResponse).Name); }
      return codeAttrib.Code;
    }

    #endregion Default Helper Methods
  }
}
