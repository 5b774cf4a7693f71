/*
 * Installs a process-wide ServicePointManager certificate callback that accepts a server
 * certificate only when TLS validation reported no policy errors; Initialize creates the delegate
 * once and may be called repeatedly.
 */
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Prosper
{
	public static class ProsperCertificatePolicy
	{
		static RemoteCertificateValidationCallback _validator;
		static bool Validator(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			if (sslPolicyErrors == SslPolicyErrors.None)
				return true;

			return false;
		}

		public static void Initialize()
		{
			if(_validator == null)
				_validator = new System.Net.Security.RemoteCertificateValidationCallback(Validator);
			ServicePointManager.ServerCertificateValidationCallback = _validator;
		}
	}
}
