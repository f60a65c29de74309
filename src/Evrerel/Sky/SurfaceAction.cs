/*
 * Defines open/close requests for named surfaces of a BaseBody, and a queue that runs them one at
 * a time. Actions compare by surface name and direction only, so the queue ignores duplicates of
 * anything waiting or running. Enqueue stamps each action with the current batch number and keeps
 * the list sorted. Optimize cancels opposing requests for one surface, and Launch starts the head
 * action. Each finished transition calls OnActionFinish, which reports to the body and starts the
 * next action.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Evrerel.Sky
{
    public class SurfaceAction : IEquatable<SurfaceAction>
    {
        public string SurfaceName { get; private set; }
        public bool Open { get; private set; }
        public int priority;
        public bool Playing;

        public SurfaceAction(string name, bool open)
        {
            SurfaceName = name;
            Open = open;
            Playing = false;
        }

        #region Equatable

        /// <summary>
        /// Priority and Playing are left out, so two requests for the same surface and direction
        /// are equal however they were queued.
        /// </summary>
        public bool Equals(SurfaceAction other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return String.Equals(SurfaceName, other.SurfaceName) && Open == other.Open;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj.GetType() == GetType() && Equals((SurfaceAction)obj);
        }

        public override int GetHashCode()
        {
            // Matches Equals: equal actions share the name hash and the same 0 or 1 for Open.
            return SurfaceName.GetHashCode() + Convert.ToInt16(Open);
        }

        public string Description
        {
            get
            {
                return "/ " + SurfaceName + " " + Open + " /";
            }
        }

        public static bool operator ==(SurfaceAction obj1, SurfaceAction obj2)
        {
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }

            if (ReferenceEquals(obj1, null))
            {
                return false;
            }

            if (ReferenceEquals(obj2, null))
            {
                return false;
            }

            return (obj1.SurfaceName == obj2.SurfaceName) && (obj1.Open == obj2.Open);
        }

        public static bool operator !=(SurfaceAction obj1, SurfaceAction obj2)
        {
            return !(obj1 == obj2);
        }
        #endregion
    }

    class SurfaceActionQueue
    {
        int currentPriority;
        BaseBody ownerBody;
        SurfaceAction currentAction;

        public SurfaceActionQueue(BaseBody body)
        {
            ownerBody = body;
        }

        /// <summary>
        /// Advancing the batch number makes later enqueues sort after every action already queued.
        /// </summary>
        public void UpdatePriority()
        {
            currentPriority++;
        }

        #region q
        List<SurfaceAction> q = new List<SurfaceAction>();
        #endregion

        /// <summary>
        /// Dequeue and Peek need at least one entry; ProcessActionQueue checks Count before calling
        /// them.
        /// </summary>
        public void Dequeue()
        {
            q.RemoveAt(0);
        }

        public SurfaceAction Peek()
        {
            return q[0];
        }

        public void Enqueue(SurfaceAction action)
        {
            // Rejects a request equal to one already waiting or to the one now running.
            if (q.Contains(action) || currentAction == action)
            {
                return;
            }

            action.priority = currentPriority;
            q.Add(action);

            q.Sort((x, y) => HasMorePriority(x, y));
        }

        public string Description
        {
            get
            {
                string description = string.Empty;

                for (int i = 0; i < q.Count; i++ )
                {
                    description += q[i].Description;
                }

                return description;
            }
        }

        public void Launch()
        {
            if (currentAction == null)
            {
                ProcessActionQueue();
            }
        }

        /// <summary>
        /// Comparison for List.Sort. Lower batch numbers come first. Within one batch the order is:
        /// closing non-main surfaces, closing main surfaces, opening main surfaces, then opening
        /// non-main surfaces.
        /// </summary>
        private int HasMorePriority(SurfaceAction x, SurfaceAction y)
        {
            bool xIsMain = ownerBody.IsMainSurface(x.SurfaceName);
            bool yIsMain = ownerBody.IsMainSurface(y.SurfaceName);

            bool xIsOpen = x.Open;
            bool yIsOpen = y.Open;

            if (x.priority != y.priority)
            {
                return (x.priority < y.priority) ? -1 : 1;  //  earliest actions goes firstly!
            }

            if (xIsMain == yIsMain)
            {
                if (xIsOpen == yIsOpen)
                {
                    return 0;
                }

                return xIsOpen ? 1 : -1;    //  false goes firstly
            }

            if (!xIsMain)
            {
                return xIsOpen ? 1 : -1;
            }

            if (!yIsMain)
            {
                return yIsOpen ? -1 : 1;
            }

            return 0;
        }

        public int Count
        {
            get
            {
                return q.Count;
            }
        }

        /// <summary>
        /// A nested layer stops after its first cancellation, while layer 0 keeps scanning after
        /// the nested pass returns.
        /// </summary>
        public void Optimize(int recursiveLayer)
        {
            Debug.Log("Queue before optimization: " + Description);

            for (int i = 0; i < q.Count; i++)
            {
                for (int j = i + 1; j < q.Count; j++)
                {
                    //  new action conflicts with previous actions:
                    if (q[i].SurfaceName == q[j].SurfaceName && q[i].Open != q[j].Open)
                    {
                        BaseSurface surface = ownerBody.GetSurface(q[i].SurfaceName);

                        /*
                            original state of surface (open/close): matches state in action j
                         */
                        if(surface.gameObject.activeSelf == q[j].Open)
                        {
                            q.RemoveAt(j);  //  remove "open"/"close" actions from queue

                            q.RemoveAt(i);  //  removed action "i" is "open" or "close"
                        }
                        else
                        {
                            q.RemoveAt(i);  //  remove "open"/"close" action from queue
                        }

                        Optimize(recursiveLayer + 1);

                        if(recursiveLayer > 0)
                        {
                            return;
                        }
                    }
                }
            }
            
            // Only the outermost call compares the running action with the queue.
            if(recursiveLayer == 0 && q.Count > 0 && currentAction != null)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (currentAction.SurfaceName == q[i].SurfaceName && currentAction.Open != q[i].Open)
                    {
                        // When the running action conflicts with a queued one, that queued action
                        // is started in its place and turns the same surface back.
                        currentAction = q[i];
                        q.RemoveAt(i);

                        StartCurrentAction();
                    }
                }
            }
           
            return;
        }

        private void ProcessActionQueue()
        {
            // If the body is not ready nothing starts; the queue waits for a later Launch or
            // finish call.
            if (!ownerBody.IsReady)
            {
                return;
            }

            // A playing action is left running; otherwise the queue head becomes current.
            if (currentAction == null || !currentAction.Playing)
            {
                if (Count > 0)
                {
                    currentAction = Peek();

                    Dequeue();
                } 
            }

            StartCurrentAction();
        }

        private void StartCurrentAction()
        {
            if (currentAction != null && !currentAction.Playing)
            {
                BaseSurface surface = ownerBody.GetSurface(currentAction.SurfaceName);

                Debug.Log("Launch " + currentAction.Description);

                // Marking it playing before the launch keeps a repeated StartCurrentAction from
                // starting it twice.
                currentAction.Playing = true;

                // The surface calls back into OnActionFinish once, which clears the current action
                // and pulls the next one, keeping the chain going until the queue is empty.
                surface.VisibilityChangeFinished = () => { surface.VisibilityChangeFinished = null; OnActionFinish(); };
                surface.Launch(currentAction.Open);
            }
        }

        public void OnActionFinish()
        {
            // The body learns which action ended before it is cleared; only then is the next one
            // pulled.
            ownerBody.SurfaceActionFinished(currentAction);

            currentAction = null;

            ProcessActionQueue();
        }
    }
}
