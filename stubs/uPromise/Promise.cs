// Small working replacement for uPromise's Deferred and Promise, written from src's calls: a Deferred is resolved
// or rejected once; callbacks run when it settles, or at once if added after it settled. Then with a function
// that returns a promise chains the next step; a failure passes down the chain to Fail.
using System;
using System.Collections.Generic;

namespace uPromise
{
    public class Deferred
    {
        private readonly Promise promise = new Promise();

        public Promise Promise
        {
            get { return promise; }
        }

        public void Resolve()
        {
            promise.Settle(true, null);
        }
    }

    public class Promise
    {
        private readonly List<Action> pending = new List<Action>();
        private bool settled;
        private bool resolved;
        private Exception error;

        internal void Settle(bool success, Exception failure)
        {
            if (settled)
            {
                return;
            }
            settled = true;
            resolved = success;
            error = failure;
            Action[] callbacks = pending.ToArray();
            pending.Clear();
            foreach (Action callback in callbacks)
            {
                callback();
            }
        }

        private void WhenSettled(Action callback)
        {
            if (settled)
            {
                callback();
            }
            else
            {
                pending.Add(callback);
            }
        }

        public Promise Done(Action callback)
        {
            WhenSettled(() =>
            {
                if (resolved)
                {
                    callback();
                }
            });
            return this;
        }

        public Promise Fail(Action<Exception> callback)
        {
            WhenSettled(() =>
            {
                if (!resolved)
                {
                    callback(error);
                }
            });
            return this;
        }

        public Promise Always(Action callback)
        {
            WhenSettled(callback);
            return this;
        }

        public Promise Then(Action callback)
        {
            return Then(() =>
            {
                callback();
                Deferred done = new Deferred();
                done.Resolve();
                return done.Promise;
            });
        }

        public Promise Then(Func<Promise> next)
        {
            Promise chained = new Promise();
            WhenSettled(() =>
            {
                if (!resolved)
                {
                    chained.Settle(false, error);
                    return;
                }
                Promise step;
                try
                {
                    step = next();
                }
                catch (Exception failure)
                {
                    chained.Settle(false, failure);
                    return;
                }
                if (step == null)
                {
                    chained.Settle(true, null);
                    return;
                }
                step.WhenSettled(() => chained.Settle(step.resolved, step.error));
            });
            return chained;
        }
    }
}
