/*
 * Queue of actions that any thread may add to and one thread drains. Additions and removals take a
 * lock on the queue.
 */
using System;
using System.Collections.Generic;

namespace Britenia.Utilities
{
    public class CrossThreadCommandQueue
    {
        protected Queue<Action> _commandQueue;

        public CrossThreadCommandQueue()
        {
            _commandQueue = new Queue<Action>();
        }

        public virtual void Enqueue(Action command)
        {
            lock (_commandQueue)
            {
                _commandQueue.Enqueue(command);
            }
        }

        public virtual void Execute()
        {
            while (_commandQueue.Count > 0)
            {
                Action command;
                lock (_commandQueue)
                {
                    command = _commandQueue.Dequeue();
                }
                // Each command runs outside the lock, so a command can enqueue more work. Because
                // Count is checked again, that new work runs in the same drain.
                command.Invoke();
            }
        }
    }
}
