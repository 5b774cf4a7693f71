using System;
using System.Linq;
using System.Reflection;
using Photon.SocketServer.Rpc;
using Prosper;
using Starborne.Commons.Responses;
using Starborne.Commons.Responses.Stations;
using Xunit;

namespace Tests.Library
{
	public class EventResponseTests
	{
		[Fact]
		public void EachEventResponseHasItsOwnEventAndDistinctParameterCodes()
		{
			var types = typeof(AEventResponse).Assembly.GetTypes()
				.Where(t => typeof(AEventResponse).IsAssignableFrom(t) && !t.IsAbstract)
				.ToList();

			var codes = types.Select(t => ((AEventResponse)Activator.CreateInstance(t)).Code).ToList();
			Assert.Equal(codes.Count, codes.Distinct().Count());
			Assert.Equal(EventCode.StationsAdded, new StationsAddedResponse().Code);

			foreach (var type in types)
			{
				var parameterCodes = type.GetProperties()
					.Select(p => p.GetCustomAttribute<DataMemberAttribute>())
					.Where(a => a != null)
					.Select(a => a.Code)
					.ToList();
				Assert.NotEmpty(parameterCodes);
				Assert.Equal(parameterCodes.Count, parameterCodes.Distinct().Count());
			}
		}
	}
}
