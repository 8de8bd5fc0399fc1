/*
 * Holds one pending completion step for a target: an optional command and a list of tweens to
 * start after it. Execute runs the command with the target assigned, disposes it, and then starts
 * each chained tween with the stored diff. Kill instead disposes the command without running it
 * and destroys the chained tweens. Both clear every field, so a second call to either does
 * nothing.
 */
using System.Collections.Generic;
using com.nordevo.fw.unity.view.display;

namespace com.nordevo.fw.unity.tween
{
    public class CompleteData
    {
        private DisplayObject target;
        private ITweenCommand completeCommand;
        private List<Tween> chain;
        private float diff;

        public CompleteData(DisplayObject target, ITweenCommand completeCommand, List<Tween> chain, float diff)
        {
            this.target = target;
            this.completeCommand = completeCommand;
            this.chain = chain;
            this.diff = diff;
        }

        public void Execute()
        {
            if (completeCommand != null)
            {
                // The target is assigned just before running, so the command acts on this step's
                // object.
                completeCommand.Target = target;
                completeCommand.Execute();
                completeCommand.Dispose();
                completeCommand = null;
            }
            if (chain != null)
            {
                for (int i = 0, count = chain.Count; i < count; ++i)
                {
                    chain[i].start(diff);
                }
                chain = null;
            }
            target = null;
        }

        /// <summary>
        /// Drops the step when the target's tweens are killed before it runs: the command is
        /// disposed unrun and the chained tweens are destroyed unstarted.
        /// </summary>
        internal void Kill(DisplayObject killed)
        {
            // Steps that belong to other objects are left untouched.
            if (target != killed) return;
            if (completeCommand != null) completeCommand.Dispose();
            completeCommand = null;
            if (chain != null)
            {
                for (int i = 0, count = chain.Count; i < count; ++i)
                {
                    chain[i].Destroy();
                }
                chain = null;
            }
            target = null;
        }
    }
}
