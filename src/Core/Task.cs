using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

// The client's coroutine scheduler. UpdateAll steps every running task once a frame. A step runs the
// task's innermost routine up to its next yield; any yielded value (null, a number, ...) ends the step.
// A yielded Task.Call(routine) also pushes that routine: it starts at the next step and runs to its end
// before its caller goes on, in the step where it ends.
public class Task
{
    class Frame
    {
        public IEnumerator routine;
        public List<Action> leaves;
    }

    class Nested
    {
        public IEnumerator routine;
    }

    // Asked when a step throws; true means handled. The task that threw is ended either way,
    // and an unhandled exception is rethrown.
    public static Func<Exception, bool> ExceptionHandler;

    static readonly List<Task> _tasks = new List<Task>();
    static Frame _cur_frame;

    readonly bool _stop_prev;
    readonly Stack<Frame> _stack = new Stack<Frame>();

    // stop_prev: Start on a running task stops its routine first; otherwise such a Start is refused.
    public Task(bool stop_prev)
    {
        _stop_prev = stop_prev;
    }

    public bool IsRunning
    {
        get { return _stack.Count > 0; }
    }

    public void Start(IEnumerator routine)
    {
        if (IsRunning)
        {
            if (!_stop_prev)
            {
                Log.LogError("Task.Start, already running");
                return;
            }
            Stop();
        }
        _stack.Push(new Frame { routine = routine });
        if (!_tasks.Contains(this))
        {
            _tasks.Add(this);
        }
    }

    // Ends the task now; the leave callbacks of its routines run, innermost first.
    public void Stop()
    {
        while (_stack.Count > 0)
        {
            Leave(_stack.Pop());
        }
    }

    public static Task Run(IEnumerator routine)
    {
        Task task = new Task(false);
        task.Start(routine);
        return task;
    }

    public static object Call(IEnumerator routine)
    {
        return new Nested { routine = routine };
    }

    // Registers a callback run when the routine calling it ends (finished, failed or stopped); for a
    // task's own routine that is when the task ends.
    public static void SetLeave(Action callback)
    {
        if (_cur_frame == null)
        {
            throw new InvalidOperationException("Task.SetLeave called outside a running task");
        }
        if (_cur_frame.leaves == null)
        {
            _cur_frame.leaves = new List<Action>();
        }
        _cur_frame.leaves.Add(callback);
    }

    // time_ms: the frame's time, as App passes it; steps are counted in frames, not time.
    public static void UpdateAll(int time_ms)
    {
        Task[] tasks = _tasks.ToArray();
        foreach (Task t in tasks)
        {
            if (t.IsRunning)
            {
                t.Step();
            }
        }
        _tasks.RemoveAll(t => !t.IsRunning);
    }

    static void Leave(Frame f)
    {
        if (f.leaves == null)
        {
            return;
        }
        foreach (Action a in f.leaves)
        {
            a();
        }
    }

    void Step()
    {
        while (_stack.Count > 0)
        {
            Frame f = _stack.Peek();
            Frame prev = _cur_frame;
            _cur_frame = f;
            try
            {
                bool more = f.routine.MoveNext();
                _cur_frame = prev;
                if (_stack.Count == 0 || _stack.Peek() != f)
                {
                    return; // stopped or restarted from inside the step
                }
                if (!more)
                {
                    Leave(_stack.Pop());
                    continue; // the caller goes on in the same step
                }
            }
            catch (Exception ex)
            {
                _cur_frame = prev;
                Stop();
                if (ExceptionHandler == null || !ExceptionHandler(ex))
                {
                    throw;
                }
                return;
            }
            Nested call = f.routine.Current as Nested;
            if (call != null)
            {
                _stack.Push(new Frame { routine = call.routine });
            }
            return;
        }
    }
}

public delegate void ParseDataHandler(string name, byte[] data);

// One background thread running the queued parses in the order they were added.
public class ParseDataThread
{
    readonly Queue<Action> _queue = new Queue<Action>();

    public ParseDataThread()
    {
        Thread thread = new Thread(Loop);
        thread.IsBackground = true;
        thread.Name = "ParseDataThread";
        thread.Start();
    }

    public void Add(string name, byte[] data, ParseDataHandler handler)
    {
        lock (_queue)
        {
            _queue.Enqueue(() => handler(name, data));
            Monitor.Pulse(_queue);
        }
    }

    void Loop()
    {
        for (; ; )
        {
            Action work;
            lock (_queue)
            {
                while (_queue.Count == 0)
                {
                    Monitor.Wait(_queue);
                }
                work = _queue.Dequeue();
            }
            try
            {
                work();
            }
            catch (Exception ex)
            {
                Log.LogError("ParseDataThread, parse failed: {0}", ex);
            }
        }
    }
}
