namespace TelteRex.Consts
{
	/// <summary>Error codes the client gives itself (tag CLIENT); kept clear of the server's codes.</summary>
	public enum ClientErrorResultCode
	{
		NetworkError = 1000001,
		TimeoutError = 1000002,
		InvalidResponse = 1000003,
		InAppPurchaseError = 1000101,
		InAppPurchaseCancel = 1000102,
		GoogleIabConnectingError = 1000103,
		GoogleIabConnectingError_GP7 = 1000104,
		GoogleIabConnectingError_GPM1002 = 1000105,
	}
}
