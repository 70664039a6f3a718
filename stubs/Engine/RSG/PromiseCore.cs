// Stand-in for the RSG promise library (1.x API): the state shared by Promise and Promise<T>.
// Settling runs the waiting handlers at once (synchronous, as in RSG 1.x). A rejection carries
// whether a handler has seen it; one that reaches no handler is reported at the end of the frame.
using System;
using System.Collections.Generic;

namespace RSG
{
    internal interface IPromiseCore
    {
        PromiseCore Core { get; }
    }

    internal sealed class PromiseCore
    {
        internal enum State { Pending, Resolved, Rejected }

        private static readonly List<PromiseCore> unhandled = new List<PromiseCore>();

        internal readonly object owner;
        internal State state;
        internal object value;
        internal Exception error;
        internal bool handled;
        private List<Action> waiting = new List<Action>();

        internal PromiseCore(object owner)
        {
            this.owner = owner;
        }

        internal static PromiseCore Of(object promise)
        {
            if (promise == null) throw new NullReferenceException("A promise handler returned null instead of a promise");
            return ((IPromiseCore)promise).Core;
        }

        internal void EnsurePending()
        {
            if (state != State.Pending)
                throw new InvalidOperationException("Attempt to settle a promise that is already in state: " + state + ", a promise can only be settled when it is still in state: Pending");
        }

        internal void Resolve(object result)
        {
            EnsurePending();
            value = result;
            state = State.Resolved;
            RunWaiting();
        }

        internal void Reject(Exception ex, bool wasHandled)
        {
            EnsurePending();
            state = State.Rejected;
            error = ex;
            handled = wasHandled;
            if (!handled && waiting.Count == 0)
            {
                unhandled.Add(this);
                UnityEngine.Events.PackageRunner.Ensure();
            }
            RunWaiting();
        }

        internal void Subscribe(Action onSettled)
        {
            if (state == State.Pending)
            {
                waiting.Add(onSettled);
                return;
            }
            unhandled.Remove(this);
            onSettled();
        }

        // Once this settles: a rejection passes on to target; a resolution makes target follow the promise next
        // returns (an exception from next rejects target).
        internal void Follow(PromiseCore target, Func<object> next)
        {
            Subscribe(() => {
                if (state == State.Rejected)
                {
                    PassOn(target, null);
                    return;
                }
                PromiseCore inner;
                try
                {
                    inner = Of(next());
                }
                catch (Exception ex)
                {
                    target.Reject(ex, false);
                    return;
                }
                inner.Subscribe(() => {
                    if (inner.state == State.Rejected) inner.PassOn(target, null);
                    else target.Resolve(inner.value);
                });
            });
        }

        // Once this settles: a rejection runs onRejected and passes on to target; a resolution passes its value on.
        internal void Catch(PromiseCore target, Action<Exception> onRejected)
        {
            Subscribe(() => {
                if (state == State.Rejected) PassOn(target, onRejected);
                else target.Resolve(value);
            });
        }

        // Passes this rejection to target, through onRejected when there is one.
        internal void PassOn(PromiseCore target, Action<Exception> onRejected)
        {
            if (onRejected == null)
            {
                target.Reject(error, handled);
                return;
            }
            try
            {
                onRejected(error);
            }
            catch (Exception ex)
            {
                target.Reject(ex, false);
                return;
            }
            target.Reject(error, true);
        }

        // The end of a Done chain: an unhandled rejection is reported at once.
        internal void Terminate()
        {
            Subscribe(() => {
                if (state == State.Rejected && !handled) Raise(this);
            });
        }

        internal static void FlushUnhandled()
        {
            if (unhandled.Count == 0) return;
            var list = unhandled.ToArray();
            unhandled.Clear();
            foreach (var core in list) Raise(core);
        }

        internal static void ClearUnhandled()
        {
            unhandled.Clear();
        }

        private static void Raise(PromiseCore core)
        {
            core.handled = true;
            Promise.RaiseUnhandled(core.owner, core.error);
        }

        private void RunWaiting()
        {
            var list = waiting;
            waiting = null;
            foreach (var action in list) action();
        }
    }
}
