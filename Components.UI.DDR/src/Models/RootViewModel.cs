/*
 * Tracks open change blocks for a view-model tree so saving can be deferred while edits are in
 * progress. A ChangeBlock registers itself with its RootViewModel when created and deregisters on
 * Dispose or ChangedAndSync. Changing reports whether any block is still open. All access to the
 * block list locks on the list itself.
 */
using Framework.UI;
using Framework.UI.Video;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Windows;
using System.Linq;

namespace Components.UI.DDR.Models
{
    public class RootViewModel : ViewModel
    {
        public RootViewModel() : base(null, null)
        {
            // The root is its own Owner, so Changing on the root reads its own block list.
            this.Owner = this;
            this._changeBlocks = new List<ChangeBlock>();
        }

        private List<ChangeBlock> _changeBlocks;

        /// <summary>
        /// Same effect as disposing the block; a block not in the list is ignored, and the result
        /// is always true.
        /// </summary>
        public virtual bool ChangedAndSync(ChangeBlock block)
        {
            lock (this._changeBlocks)
            {
                if (this._changeBlocks.Contains(block))
                {
                    this._changeBlocks.Remove(block);

                }
            }

            return true;
        }

        public bool Changing
        {
            get
            {
                lock (this.Owner._changeBlocks)
                {
                    return this.Owner._changeBlocks.Count > 0;
                }
            }
        }
        public class ChangeBlock : IDisposable
        {
            public ChangeBlock(RootViewModel owner)
            {
                this.Owner = owner;
                // Registering in the constructor means Changing turns true as soon as a block is
                // created.
                lock (this.Owner._changeBlocks)
                {
                    this.Owner._changeBlocks.Add(this);
                }
            }

            public void Dispose()
            {
                lock (this.Owner._changeBlocks)
                {
                    if (this.Owner._changeBlocks.Contains(this))
                    {
                        this.Owner._changeBlocks.Remove(this);
                    }
                }
            }

            public RootViewModel Owner { get; private set; }
        }

     }
}
