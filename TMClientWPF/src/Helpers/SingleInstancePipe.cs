using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;

namespace TMClientWPF.Helpers;

/// <summary>
/// Named pipe used as a single-instance guard, scoped to the current Windows user
/// and session.
/// </summary>
public static class SingleInstancePipe
{
	/// <summary>First retry delay after a bind failure; doubled up to <see cref="MaxRetryDelay"/>.</summary>
	public static TimeSpan InitialRetryDelay { get; } = TimeSpan.FromSeconds(1);

	/// <summary>Ceiling for the bind retry backoff.</summary>
	public static TimeSpan MaxRetryDelay { get; } = TimeSpan.FromSeconds(60);

	// Suffixed with the user SID and session id so two users or two sessions on the
	// same machine never collide.
	private const string BaseName = "Tachomaster Client_Pipe";

	/// <summary>The pipe name for the current user and session.</summary>
	public static string Name => CurrentName.Value;

	/// <summary>Composes the pipe name from explicit parts; separated out so the format is testable.</summary>
	public static string BuildName(SecurityIdentifier userSid, int sessionId)
	{
		ArgumentNullException.ThrowIfNull(userSid);

		// The name ends in _<user SID>_<session id>, for example _S-1-5-21-…_1 in session 1.
		return $"{BaseName}_{userSid.Value}_{sessionId}";
	}

	/// <summary>Doubles <paramref name="current"/>, clamped to [<see cref="InitialRetryDelay"/>, <see cref="MaxRetryDelay"/>].</summary>
	public static TimeSpan NextRetryDelay(TimeSpan current)
	{
		// Zero or negative input gives InitialRetryDelay. From 1s the sequence is 2s, 4s … 32s,
		// then 60s, because 64s is clamped.
		TimeSpan doubled = current + current;
		if (doubled < InitialRetryDelay) return InitialRetryDelay;
		if (doubled > MaxRetryDelay) return MaxRetryDelay;
		return doubled;
	}

	/// <summary>
	/// Creates the pipe server end, explicitly creator-only.
	/// </summary>
	/// <remarks>
	/// The pipe grants full control to the current user only and is owned by that
	/// user. Throws <see cref="IOException"/> if a pipe with the name already
	/// exists. The client end connects by name and verifies the owner SID before
	/// trusting it.
	/// </remarks>
	public static NamedPipeServerStream CreateServer(string pipeName)
	{
		SecurityIdentifier userSid = CurrentUserSid();
		PipeSecurity sec = new();

		// Creator-only.
		sec.AddAccessRule(new PipeAccessRule(userSid, PipeAccessRights.FullControl, AccessControlType.Allow));
		sec.SetOwner(userSid);

		// FirstPipeInstance makes creation throw IOException when any process already holds this
		// name. That throw is what detects a second instance.
		return NamedPipeServerStreamAcl.Create(
			pipeName,
			PipeDirection.In,
			maxNumberOfServerInstances: 1,
			PipeTransmissionMode.Byte,
			PipeOptions.Asynchronous | PipeOptions.FirstPipeInstance,
			inBufferSize: 0,
			outBufferSize: 0,
			pipeSecurity: sec,
			HandleInheritability.None);
	}

	/// <summary>
	/// Connects to a named pipe and verifies the server end is owned by the current
	/// user. Returns a connected client stream on success.
	/// </summary>
	/// <param name="pipeName">Pipe name (without the <c>\\.\pipe\</c> prefix).</param>
	/// <param name="timeoutMilliseconds">Connect timeout.</param>
	/// <exception cref="TimeoutException">Server end not present within the timeout.</exception>
	/// <exception cref="UnauthorizedAccessException">Server end exists but is owned by a different user.</exception>
	public static NamedPipeClientStream ConnectClient(string pipeName, int timeoutMilliseconds)
	{
		NamedPipeClientStream client = new(
			".",
			pipeName,
			PipeDirection.Out);

		try
		{
			client.Connect(timeoutMilliseconds);

			// Without this check, a pipe of the same name created by another user's process would
			// be accepted as ours.
			var serverSid = client.GetAccessControl().GetOwner(typeof(SecurityIdentifier));
			if (serverSid is null || !serverSid.Equals(CurrentUserSid()))
			{
				throw new UnauthorizedAccessException(
					$"Pipe {pipeName} is not owned by the current Windows user.");
			}

			return client;
		}
		catch
		{
			// A timeout, an owner mismatch or any other failure disposes the stream before
			// rethrowing, so the caller gets a stream only on success.
			client.Dispose();
			throw;
		}
	}

	// WindowsIdentity is disposable, so only its SID leaves this method.
	private static SecurityIdentifier CurrentUserSid()
	{
		using WindowsIdentity identity = WindowsIdentity.GetCurrent();
		return identity.User
			?? throw new InvalidOperationException("The current Windows identity has no user SID.");
	}

	// Computed on first read of Name.
	private static readonly Lazy<string> CurrentName = new(() =>
	{
		using Process self = Process.GetCurrentProcess();
		// Lazy fixes the name for the life of the process. An exception on first read is cached
		// and rethrown on every later read.
		return BuildName(CurrentUserSid(), self.SessionId);
	});
}
