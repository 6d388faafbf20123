/*
 * Sends named commands to a remote service through the MobileWebService in proxy and returns the
 * replies as DataSets. The DataSet wrappers build each request with WcfServiceRequest.MitaDex.Set
 * and chained Add calls, then pass it to ExecuteCommand. ExecuteCommand checks proxy and the
 * application id, serializes the request, calls PelvedorMethod and parses the reply with the
 * request's Response method.
 */
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Pelvedor.SollevanUsage;
using Pelvedor.MySollevanDotNl;
using Appelepap.WCFServiceAgent;
using Timeout = System.Threading.Timeout;
using Sollevan;

#pragma warning disable 1591

namespace Pelvedor.IxvoVo {
	sealed class IxvoVoProxy : IxvoVoProxyBase {
		/// <summary>
		/// The service every request goes through; while it is null, ExecuteCommand logs a message
		/// and returns null before building any payload.
		/// </summary>
		private MobileWebService proxy;

		/// <summary>
		/// Reports progress only once at least one percent is sent, all in integer arithmetic: the
		/// base is 10, compressing adds 30, and the sent share adds up to 30 more. Compressing with
		/// 500 of 1000 bytes sent gives percentageSent 50 and percentage 10 + 30 + 15 = 55, while 9
		/// of 1000 gives 0 percent sent and no report.
		/// </summary>
		private void CalculatePercentage(int sentBytes, int size, int recBytes, bool compressing) {
			int percentage = 10;
			int percentageSent = 0;

			if (compressing)
				percentage += 30;

			if (size > 0) {
				percentageSent = 100 * sentBytes / size;
				percentage += 30 * sentBytes / size;
			}

			if (percentageSent > 0)
				proxy.InvokePercentageChanged(percentage, string.Format(Strings._3SL, percentageSent, FileHandler.GetBytesReadable(size), recBytes));
		}

		internal DataSet ExecuteCommand(SollevanMethodCallParameters callParams) {
			return ExecuteCommand(callParams, false);
		}

		internal DataSet ExecuteCommandVersioned(SollevanMethodCallParameters callParams) {
			return ExecuteCommand(callParams, true);
		}

		/// <summary>
		/// The versioned flag only changes the application id check: both modes need an id, but
		/// only the unversioned mode also rejects Guid.Empty. A refused request and a failed call
		/// both return null, and only the failure path sets GotError.
		/// </summary>
		DataSet ExecuteCommand(SollevanMethodCallParameters callParams, bool versioned = false) {
			if (proxy == null) {
				MyDebug.MyWriteLine(Strings._3SM);
				return null;
			}

			var applicationId = DataHelper.GetNullableGuid(DataHelper.GetValue(callParams.Data, ParameterDef.ParametersTable, ParameterDef.ApplicationId));
			if (!applicationId.HasValue || (!versioned && applicationId == Guid.Empty)) {
				MyDebug.WriteError(Strings._3SN, callParams.Name);
				return null;
			}

			// The WaitFor scope, named after the command, stays open for the whole round trip and
			// is disposed on every return path.
			using (new WaitFor(callParams.Name, false))
			using (MemoryStream from = new MemoryStream()) {

				var pp = callParams.ToStream(from);
				from.Position = 0;
				proxy.UploadByteSize = (int)from.Length;

				byte[] result = null;
				// Every exception type is caught and sets GotError, so result stays null and the
				// method returns null instead of throwing; only the logging differs per case.
				try {
					result = proxy.PelvedorMethod(from.ToArray());
				} catch (WebException ex) { //catches timeout
					callParams.GotError = true;
					// An HTTP status of 500 or above is logged as a server exception, and protocol
					// errors and timeouts get their own messages; more than one can fire for the
					// same exception.
					var wr = ex.Response as HttpWebResponse;
					if (wr != null) {
						if ((int)wr.StatusCode >= 500) {
							MyDebug.WriteServerException(Strings._3SO);
						}
					}
					if (ex.Status == WebExceptionStatus.ProtocolError) {
						MyDebug.WriteError(Strings._3SP);
					}
					if (ex.Status == WebExceptionStatus.Timeout) {
						MyDebug.WriteError(Strings._3SQ, callParams.Name);
					}
				} catch (System.Threading.ThreadAbortException) {
					// A thread abort is logged and flagged, but the runtime raises it again when
					// this handler ends, so it still leaves the method.
					callParams.GotError = true;
					MyDebug.MyWriteLine(Strings._3SR, callParams.Name);
				} catch (SocketException) {
					callParams.GotError = true;
				} catch (System.Web.Services.Protocols.SoapException) {
					callParams.GotError = true;
				} catch (Exception ex) {
					callParams.GotError = true;
					MyDebug.WriteError(Strings._3SS, callParams.Name ?? Strings._3ST, ex.ToString());
				}

				// Replies shorter than five bytes count as empty, so a four-byte reply returns
				// null without being parsed.
				if (result == null || result.Length < 5)
					return null;

				using (MemoryStream mem = new MemoryStream(result)) {
					// The request object that wrote the payload also reads the reply.
					return callParams.Response(mem);
				}
			}
		}

		/// <summary>
		/// Wrapper methode voor endpoint executecommand
		/// </summary>
		public DataSet ValidateApp(string installationCode, string versionName, string versionCode) {
			return ExecuteCommandVersioned(WcfServiceRequest.MitaDex.Set(Strings._3SU)
				.Add(ParameterDef.InstallationId, installationCode)
				.Add(ParameterDef.VersionName, versionName)
				.Add(ParameterDef.VersionCode, versionCode)
				);
		}

		/// <summary>
		/// Wrapper methode voor endpoint executecommand
		/// </summary>
		public DataSet DoCommand(Guid applicationId, string name) {
			return ExecuteCommandVersioned(WcfServiceRequest.MitaDex.Set(Strings._3SW)
				.Add(ParameterDef.AppId, applicationId)
				.Add(ParameterDef.CommandName, name)
				);
		}

		/// <summary>
		/// Wrapper methode voor endpoint executecommand
		/// </summary>
		public DataSet DoCommand(Guid applicationId, ulong modified, bool appendPartition = false) {
			return ExecuteCommandVersioned(WcfServiceRequest.MitaDex.Set(Strings._3SX)
				.Add(ParameterDef.AppId, applicationId)
				.Add(ParameterDef.AppendPartition, appendPartition)
				.Add(ParameterDef.Modified, modified)
				);
		}

		/// <summary>
		/// Wrapper methode voor endpoint executecommand
		/// </summary>
		public DataSet GetCommandsVersioned(ulong modified) {
			// Calls the private overload with true directly, which behaves the same as
			// ExecuteCommandVersioned.
			return ExecuteCommand(WcfServiceRequest.MitaDex.Set(Strings._3SY)
				.Add(ParameterDef.Modified, modified)
				, true);
		}

		/// <summary>
		/// Wrapper methode voor endpoint executecommand
		/// </summary>
		public DataSet GetApplicationItems(string modules) {
			return ExecuteCommandVersioned(WcfServiceRequest.MitaDex.Set(Strings._3SZ)
				.Add(ParameterDef.ModuleNames, modules)
				);
		}

		/// <summary>
		/// Wrapper methode voor endpoint executecommand
		/// </summary>
		public DataSet GetApplicationItems(string modules, ulong seq) {
			return ExecuteCommandVersioned(WcfServiceRequest.MitaDex.Set(Strings._3T0)
				.Add(ParameterDef.BaseSeq, seq)
				.Add(ParameterDef.ModuleNames, modules)
				);
		}

		/// <summary>
		/// Wrapper methode voor endpoint executecommand
		/// </summary>
		public DataSet LikeApplicationItem(string modules, ulong seq) {
			return ExecuteCommandVersioned(WcfServiceRequest.MitaDex.Set(Strings._3T1)
				.Add(ParameterDef.BaseSeq, seq)
				.Add(ParameterDef.ModuleNames, modules)
				);
		}

		/// <summary>
		/// Sends message to endpoint.
		/// </summary>
		public byte[] SendMessage(byte[] data) {
			// Bypasses ExecuteCommand, so none of its checks, its WaitFor scope or its exception
			// handling apply, and any exception from PelvedorMethod reaches the caller.
			return proxy.PelvedorMethod(data);
		}

	}
}
