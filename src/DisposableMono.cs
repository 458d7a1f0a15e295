/*
 * MonoBehaviour variant of the same child-disposal pattern; nothing here ties Dispose to object
 * destruction, so an owner has to call it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DisposableMono : MonoBehaviour, IDisposable
{
    private List<IDisposable> _disposables = new List<IDisposable>();

    protected void AddDisposable(IDisposable disposable)
    {
        _disposables.Add(disposable);
    }

    protected void RemoveDisposable(IDisposable disposable)
    {
        // Disposal happens before removal, so a throwing Dispose leaves the entry in the list.
        disposable.Dispose();
        _disposables.Remove(disposable);
    }

    public void ClearDisposables()
    {
        foreach (IDisposable disposable in _disposables)
        {
            disposable.Dispose();
        }
        _disposables.Clear();
    }

    public void Dispose()
    {
        Dispose(true);
        // SuppressFinalize changes nothing here because the class declares no finalizer.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            foreach (IDisposable disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
        }
    }
}
