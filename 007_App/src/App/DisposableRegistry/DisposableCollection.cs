/*
 * Collects objects in a linked list and, when disposed, disposes each entry that implements
 * IDisposable; other entries are passed over. The list field is internal, so code elsewhere in the
 * assembly fills it before Dispose is called.
 */
using System;
using System.Collections.Generic;

namespace App.DisposableRegistry
{
    internal class DisposableCollection : System.IDisposable
    {
        #region privates
        /// <summary>
        /// Walks the list from head to tail, so entries are disposed in the order they were added;
        /// on an empty list the first MoveNext returns false and nothing runs. If one entry's
        /// Dispose throws, the loop stops and later entries stay undisposed.
        /// </summary>
        private void DisposeAll()
        {
            System.Collections.Generic.LinkedList<System.Object>.Enumerator enumerator = this.disposables.GetEnumerator();
            if (((enumerator.MoveNext())))
            {
                do
                {
                    System.IDisposable disposable = enumerator.Current as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }

                    if (((!(enumerator.MoveNext()))))
                    {
                        break;
                    }
                }
                while (true);
            }
        }

        protected virtual void Dispose(
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            this.DisposeAll();
        }
        #endregion privates

        #region publics
        public DisposableCollection()
        {
            this.disposables = new System.Collections.Generic.LinkedList<System.Object>();
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion publics

        #region data
        internal readonly System.Collections.Generic.LinkedList<System.Object> disposables;
        #endregion data
    }
}
