// Small working replacement for UniRx's ReactiveProperty<T>, Subscribe and AddTo, written from src's calls.
// Subscribe calls the handler at once with the current value and again on every change of Value; disposing the
// returned handle unsubscribes. AddTo(component) disposes the handle when the component's GameObject is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public class ReactiveProperty<T>
    {
        private readonly List<Action<T>> observers = new List<Action<T>>();
        private T value;

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                {
                    return;
                }
                this.value = value;
                foreach (Action<T> observer in observers.ToArray())
                {
                    observer(value);
                }
            }
        }

        public IDisposable Subscribe(Action<T> onNext)
        {
            observers.Add(onNext);
            onNext(value);
            return new Subscription(() => observers.Remove(onNext));
        }

        private class Subscription : IDisposable
        {
            private Action unsubscribe;

            public Subscription(Action unsubscribe)
            {
                this.unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                if (unsubscribe != null)
                {
                    unsubscribe();
                    unsubscribe = null;
                }
            }
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            if (component == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = component.gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = component.gameObject.AddComponent<ObservableDestroyTrigger>();
            }
            trigger.Add(disposable);
            return disposable;
        }
    }

    // Added to a GameObject by AddTo; disposes what it holds when the object is destroyed.
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();

        public void Add(IDisposable disposable)
        {
            disposables.Add(disposable);
        }

        private void OnDestroy()
        {
            foreach (IDisposable disposable in disposables)
            {
                disposable.Dispose();
            }
            disposables.Clear();
        }
    }
}
