using Microsoft.Extensions.Logging;
using TMClientWPF.Service;

namespace TMClientWPF.Helpers;

/// <summary>Periodic timer that restarts by canceling the current run and making a new one.</summary>
/// <remarks><para>
/// Built on <see cref="PeriodicTimer"/>: <c>Start</c> cancels the previous run and
/// begins a new one, and <c>Stop()</c> cancels the current one. The work done on each
/// tick is supplied by the caller as the <c>tick</c> callback.
/// </para><para>
/// Stopping is cancellation only — a run in progress is abandoned, not drained.
/// </para></remarks>
public sealed class RestartableTickLoop
{
	private readonly TimeSpan _interval;
	private readonly TimeProvider _timeProvider;
	private readonly ILoggingService _logger;
	private readonly string _name;
	private readonly object _gate = new();
	private CancellationTokenSource? _current;

	public RestartableTickLoop(TimeSpan interval, TimeProvider timeProvider, ILoggingService logger, string name)
	{
		_interval = interval;
		_timeProvider = timeProvider;
		_logger = logger;
		_name = name;
	}

	/// <summary>True while a run is active.</summary>
	public bool IsRunning
	{
		get { lock (_gate) { return _current != null; } }
	}

	/// <summary>Begins ticking at the configured interval, replacing any run already in flight.</summary>
	/// <param name="tick">
	/// Receives the run's own token so a body that waits can be woken by
	/// cancellation. Returns false to end the loop on its own; cancellation ends it too.
	/// </param>
	public void Start(Func<CancellationToken, Task<bool>> tick)
	{
		CancellationTokenSource run;
		lock (_gate)
		{
			// The old run is cancelled before its slot is replaced. When its finally block runs,
			// _current no longer refers to it, so it leaves the new run alone.
			_current?.Cancel();
			_current = run = new CancellationTokenSource();
		}

		// Nothing awaits this task. RunAsync catches every exception, so the discarded task never
		// faults.
		_ = RunAsync(run, tick);
	}

	/// <summary>Stops the loop.</summary>
	public void Stop()
	{
		lock (_gate)
		{
			_current?.Cancel();
			_current = null;
		}
	}

	private async Task RunAsync(CancellationTokenSource run, Func<CancellationToken, Task<bool>> tick)
	{
		try
		{
			using var timer = new PeriodicTimer(_interval, _timeProvider);
			// The first tick comes one interval after Start, not at once. Cancelling the token
			// makes the wait throw OperationCanceledException.
			while (await timer.WaitForNextTickAsync(run.Token).ConfigureAwait(false))
			{
				// Returning false ends only this run. The finally block then clears _current, so
				// IsRunning becomes false.
				if (!await tick(run.Token).ConfigureAwait(false))
					break;
			}
		}
		catch (OperationCanceledException)
		{
			// Stop() or a restart ended the run.
		}
		catch (Exception ex)
		{
			// A failing pass must not end the loop silently.
			_logger.Log(LogLevel.Error, $"{_name} loop stopped unexpectedly: {ex.Message}");
		}
		finally
		{
			// Only the run that still owns the slot clears it; a restart has already
			// replaced _current with its own token, and that one must keep ticking.
			lock (_gate)
			{
				if (ReferenceEquals(_current, run))
					_current = null;
			}

			// The source is disposed only after it has left _current under the lock, so Stop or
			// Start never cancel a disposed source.
			run.Dispose();
		}
	}
}
