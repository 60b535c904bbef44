// Stands in for the phone and MAUI's platform layer: the UI thread, its dispatcher and timers.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace Renlevel.Mobile.Host;

/// <summary>
/// One UI thread that runs posted work and timers in order, like the phone's main looper. Every
/// thread gets this dispatcher, so objects made on a worker thread still find one.
/// </summary>
public sealed class UiDispatcher : IDispatcher, IDispatcherProvider
{
    private readonly BlockingCollection<Action> _queue = new();
    private readonly List<(long Due, Action Work)> _delayed = new();
    private readonly Stopwatch _clock = Stopwatch.StartNew();
    private readonly Thread _thread;
    private long _lastWork;
    private int _busy;

    public UiDispatcher()
    {
        _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
        _thread.Start();
    }

    /// <summary>Unhandled exceptions of posted work (the phone would crash; here they are reported).</summary>
    public event Action<Exception> Crashed;

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    /// <summary>Milliseconds since the UI thread last ran anything.</summary>
    public long IdleMilliseconds => Volatile.Read(ref _busy) > 0 || _queue.Count > 0 ? 0 : _clock.ElapsedMilliseconds - Volatile.Read(ref _lastWork);

    /// <summary>
    /// Returns this one dispatcher on every thread, where MAUI's provider gives null for a thread
    /// that has no dispatcher of its own.
    /// </summary>
    public IDispatcher GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        lock (_delayed)
            _delayed.Add((_clock.ElapsedMilliseconds + (long)delay.TotalMilliseconds, action));
        _queue.Add(() => { });
        return true;
    }

    public IDispatcherTimer CreateTimer() => new Timer(this);

    /// <summary>Runs a function on the UI thread and waits for its result.</summary>
    public T Invoke<T>(Func<T> func)
    {
        if (!IsDispatchRequired)
            return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatch(() =>
        {
            try { done.SetResult(func()); }
            catch (Exception ex) { done.SetException(ex); }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() => { action(); return 0; });

    private void Loop()
    {
        SynchronizationContext.SetSynchronizationContext(new UiContext(this));
        while (true)
        {
            Action work = null;
            lock (_delayed)
            {
                var now = _clock.ElapsedMilliseconds;
                var i = _delayed.FindIndex(d => d.Due <= now);
                if (i >= 0)
                {
                    work = _delayed[i].Work;
                    _delayed.RemoveAt(i);
                }
            }
            if (work == null)
            {
                long wait;
                lock (_delayed)
                    wait = _delayed.Count == 0 ? 200 : Math.Clamp(_delayed.Min(d => d.Due) - _clock.ElapsedMilliseconds, 0, 200);
                if (!_queue.TryTake(out work, (int)wait))
                    continue;
            }
            Interlocked.Increment(ref _busy);
            try { work(); }
            catch (Exception ex) { Crashed?.Invoke(ex); }
            finally
            {
                Volatile.Write(ref _lastWork, _clock.ElapsedMilliseconds);
                Interlocked.Decrement(ref _busy);
            }
        }
    }

    private sealed class UiContext(UiDispatcher dispatcher) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => dispatcher.Dispatch(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => dispatcher.Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;
    }

    private sealed class Timer(UiDispatcher dispatcher) : IDispatcherTimer
    {
        private int _generation;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning { get; private set; }

        public event EventHandler Tick;

        public void Start()
        {
            if (IsRunning)
                return;
            IsRunning = true;
            Schedule(++_generation);
        }

        public void Stop()
        {
            IsRunning = false;
            _generation++;
        }

        private void Schedule(int generation) => dispatcher.DispatchDelayed(Interval, () =>
        {
            if (generation != _generation || !IsRunning)
                return;
            if (!IsRepeating)
                IsRunning = false;
            Tick?.Invoke(this, EventArgs.Empty);
            if (IsRunning && generation == _generation)
                Schedule(generation);
        });
    }
}
