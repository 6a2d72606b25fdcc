/*
 * Lists how a service may be reached: locally only, via remoting, or as a web service.
 */
namespace Renlerix
{
	public enum ServiceConnectionType
	{
		LocalOnly,
		Remoting,
		WebService
	}
}
