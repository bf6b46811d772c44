/*
 * Supplies two certificate checks that accept a server certificate only when no problem was
 * reported: an ICertificatePolicy method, and a static callback that Register and Unregister
 * attach to and detach from the process-wide ServicePointManager.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;

using System.Net;
using System.Net.Security;

public class MaldivesCertificatePolicy:ICertificatePolicy
{
    #region Delegate
    private static System.Net.Security.RemoteCertificateValidationCallback _onServerCertificateValidation;
    private static System.Net.Security.RemoteCertificateValidationCallback _onServerCertificateValidation_original;
    #endregion Delegate

	public bool CheckValidationResult(	ServicePoint	srvPoint,
		X509Certificate	certificate, 
		WebRequest      request,
		int				certificateProblem)
	{    
		return certificateProblem == 0;
	}

	public static void Register()
	{
		// Each call adds another copy of the callback, and Unregister removes one copy by matching
		// the method, so calls should be paired.
		ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(CheckCertificationValidation);
	}

	public static void Unregister()
	{
		ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(CheckCertificationValidation);
	}

	private static bool CheckCertificationValidation(object      sender, 
		X509Certificate   certificate,
		X509Chain         chain,
		SslPolicyErrors   sslPolicyErrors )  
	{
		// Any flag, such as a name mismatch or a chain error, rejects the connection.
		return sslPolicyErrors == SslPolicyErrors.None;
	}
}
