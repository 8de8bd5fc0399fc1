/*
 * Queues named remote actions by urgency and sends them to one request URI in cost-capped batches,
 * with one JSON request in flight at a time. AddRemoteActionsSequence builds sequences of action
 * definitions and defers processStack. processStack takes the head of each sequence, Now first and
 * ASAP and Loosable only while the server was reachable, and callList sends them. The error or
 * complete notification is handled a frame later: it calls OnResult or OnError on RemoteAction
 * instances created on demand, prunes the sequences and defers processStack again. isProcessing
 * and the current-call list and dictionary are shared across these steps, and reachability changes
 * from Scene.ServerChecker restart processing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.nordevo.fw.unity.coroutine;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.service;
using com.nordevo.fw.unity.utils;
using com.nordevo.fw.unity.utils.parsing;

namespace com.nordevo.fw.unity.model
{
		

    public class ServerCallsManager : AbstractModel
    {

        public static string ServerCallsManagerActorID = "ServerCallsManager";

        /// <summary>
        /// Now actions are offered whatever the last reachability check said, while ASAP and
        /// Loosable ones wait until the server was found reachable. Only ASAP sequences are written
        /// out by GetSerializedRemainingCalls. After a failed request, definitions that belong to
        /// any ASAP or Loosable sequence stay queued, while Now-only ones receive OnError.
        /// </summary>
        public enum RemoteActionUrgency
        {
            RemoteActionUrgencyNow,
            RemoteActionUrgencyASAP,
            RemoteActionUrgencyLoosable
        }



        /// <summary>
        /// Pending sequences per urgency, in insertion order. A list is created the first time its
        /// urgency is used, and a sequence is taken out of it once its last definition is answered
        /// or failed.
        /// </summary>
        private Dictionary<RemoteActionUrgency, List<RemoteActionsDefinitionsSequence>> stacks;
        /// <summary>
        /// Definitions in the request being built or awaited. processStack rebuilds it empty, and
        /// so does the end of each fault or result handler.
        /// </summary>
        private List<RemoteActionDefinition> currentCallActionsList;
        /// <summary>
        /// The same definitions keyed by Id, used to match each response's callId back to its
        /// definition. Responses whose callId is not here are skipped.
        /// </summary>
        private Dictionary<String, RemoteActionDefinition> dCurrentCallActionsList;
        private SimpleJsonAsyncCall asyncCall;

        /// <summary>
        /// Pending definition per action name for Exclu stacking, so a new request for that name
        /// joins the definition already queued instead of creating another. The entry is dropped
        /// when that definition errors or is answered.
        /// </summary>
        private Dictionary<String, RemoteActionDefinition> excluRaByActionName = new Dictionary<String, RemoteActionDefinition>();

        /// <summary>
        /// Each new definition takes the current value as its Id string, so Ids run "0", "1", "2"
        /// and onward within one manager.
        /// </summary>
        private int autoIncActionId;

        private BasicRemoteActionInformationsProvider raInfosProvider;
        /// <summary>
        /// Set by callList when a request is sent and cleared by the fault or result handler.
        /// processStack and callList return early while it is set, so a second request is not
        /// started meanwhile.
        /// </summary>
        private bool isProcessing;

        /// <summary>
        /// A negative value means no override. CancelCurrentCall sets a tiny timeout that callList
        /// then uses instead of the action timeouts. It is reset to -1 only when callList finds
        /// nothing to send.
        /// </summary>
        private float forcedCancellingTimeout = -1;

        /// <summary>
        /// Budget per request: the Cost values of the definitions added to one call must not sum
        /// above it.
        /// </summary>
        public float MaxCostPerCall = 50;

        /// <summary>
        /// Holds the notification across the one-frame deferral of the fault and result handlers.
        /// Null marks the first, deferring pass; the handlers reset it when they finish.
        /// </summary>
        private AsyncActionNotif callNotif;

        public ServerCallsManager(String sceneID, String requestUri, BasicRemoteActionInformationsProvider remoteActionInfosProvider) : base(ServerCallsManagerActorID, sceneID)
        {
            init(requestUri, remoteActionInfosProvider);
        }

        /// <summary>
        /// Wires the async call's error and complete notifications to the handlers and listens for
        /// reachability changes; Destroy removes the same listeners. A null provider is replaced by
        /// a default BasicRemoteActionInformationsProvider.
        /// </summary>
        private void init(String requestUri, BasicRemoteActionInformationsProvider remoteActionInfosProvider)
        {
            asyncCall = new SimpleJsonAsyncCall(requestUri);
            asyncCall.AddNotifListener("error", onCallFault);
            asyncCall.AddNotifListener("complete", onCallResult);
            stacks = new Dictionary<RemoteActionUrgency, List<RemoteActionsDefinitionsSequence>>();
            raInfosProvider = remoteActionInfosProvider != null ? remoteActionInfosProvider : new BasicRemoteActionInformationsProvider();

            Scene.ServerChecker.AddNotifListener(Notif.CHANGE, onReachabilityChanged);
        }

        /// <summary>
        /// Write-only; the value is passed on to the async call's property of the same name.
        /// </summary>
        public String __________________________uri
        {
            set { asyncCall.__________________________uri = value; }
        }

        /// <summary>
        /// Only a switch to reachable is acted on, because that is when queued ASAP and Loosable
        /// work can be sent.
        /// </summary>
        private void onReachabilityChanged(Notif n)
        {
            if (!Scene.ServerChecker.WasReachableAtTheLastCheck)
            {
                return;
            }

            // EN cas de déco, on attaque le change en fait
            // au lieu d'attendre un nouvel evenement/pression
            Scene.Framer.DeferCallForNextFrame(processStack);
        }

        /// <summary>
        /// Handles a failed request. On the first pass it keeps the notification and reruns itself
        /// next frame. On the second pass it keeps non-Now definitions queued, reports the error to
        /// the rest and restarts processing.
        /// </summary>
        private void onCallFault(Notif n)
        {
            // On attend la prochaine trame pour remonter les evenements
            if (callNotif == null)
            {
                callNotif = n as AsyncActionNotif;
                Scene.Framer.DeferCallForNextFrame(onCallFault);
                return;
            }

            // The lowercased error description is matched against network-failure texts below.
            String msg = callNotif.Error.Description.ToLower();

            DebugFW.WARN("ServerCallsManager.onCallFault('" + msg + "') => A PARSER ??");

            bool isNoNetwork = msg.Contains("resolving host timed out") ||
                               msg.Contains("could not resolve host") ||
                               msg.Contains("timed out") ||
                               msg.Contains("nameresolutionfailure") ||
                               msg.Contains("connectfailure") ||
							   msg.Contains("empty reply from server");

            isNoNetwork = true;

            // Definitions that belong to an ASAP or Loosable sequence are taken out of the current
            // call, so they get no OnError and remain in their sequences for a later request. The
            // checker is then marked unreachable, and processStack offers only Now heads until
            // reachability returns.
            if (isNoNetwork)
            {
                foreach (RemoteActionDefinition rad in currentCallActionsList.Clone())
                {
                    foreach (RemoteActionsDefinitionsSequence seq in rad.Seqs)
                    {
                        if (seq.Urgency != RemoteActionUrgency.RemoteActionUrgencyNow)
                        {
                            dCurrentCallActionsList.Remove(rad.Id);
                            currentCallActionsList.Remove(rad);
                            break;
                        }
                    }
                }
                Scene.ServerChecker.SetUnreachable();
            }

            RemoteAction remoteAction;
            List<RemoteActionsDefinitionsSequence> stack = null;

            // Every definition in each sequence of a remaining definition receives OnError, not
            // only the one that was sent, and each is removed from that sequence.
            foreach (RemoteActionDefinition remoteActionDefinition in currentCallActionsList)
            {
                foreach (RemoteActionsDefinitionsSequence sequence in remoteActionDefinition.Seqs)
                {
                    foreach (RemoteActionDefinition rad in sequence.RemoteActions)
                    {
                        remoteAction = rad.RA;
                        if (remoteAction == null)
                        {
                            // The RemoteAction is created from the class name the provider gives
                            // for the action name, then initialised with the scene and the
                            // provider.
                            remoteAction = (RemoteAction)Activator.CreateInstance(ClassUtils.GetType(raInfosProvider.GetFullQualifiedClassName(rad.Name)));
                            remoteAction.Init(rad.Name, Scene, raInfosProvider);
                            rad.RA = remoteAction;
                        }
                        // IsCalledError stops a definition shared by several sequences from being
                        // told twice; RA is cleared afterwards so the instance is not kept.
                        if (!rad.IsCalledError)
                        {
                            remoteAction.OnError(callNotif.Error);
                        }
                        rad.IsCalledError = true;
                        rad.RA = null;
                        sequence.RemoveRemoteActionDefinition(rad);

                        if (excluRaByActionName.ContainsKey(remoteAction.Name))
                        {
                            excluRaByActionName.Remove(remoteAction.Name);
                        }
                        // An emptied sequence leaves its urgency list, so addRemoteActionsToCall
                        // no longer reads its head.
                        if (sequence.IsEmpty())
                        {
                            stacks.TryGetValue(sequence.Urgency, out stack);
                            stack.Remove(sequence);
                        }
                    }
                }
            }

            // The current call is cleared and isProcessing dropped before processStack is
            // deferred, since processStack returns at once while a request is marked in progress.
            // callNotif is reset last so the next notification is deferred again.
            dCurrentCallActionsList = new Dictionary<string, RemoteActionDefinition>();
            currentCallActionsList = new List<RemoteActionDefinition>();

            isProcessing = false;
            Scene.Framer.DeferCallForNextFrame(processStack);

            callNotif = null;
        }

        /// <summary>
        /// Handles a completed request one frame later, then walks the response entries in order.
        /// </summary>
        private void onCallResult(Notif n)
        {
            // On attend la prochaine trame pour remonter les evenements
            if (callNotif == null)
            {
                callNotif = n as AsyncActionNotif;
                Scene.Framer.DeferCallForNextFrame(onCallResult);
                return;
            }


            Hashtable mainResult = (Hashtable)callNotif.Result;

            int c = 0;
            int I = ((ArrayList)mainResult["response"]).Count;
            while (c < I)
            {
                Hashtable rs = (Hashtable)((ArrayList)mainResult["response"])[c++];

                bool isOK = (bool)rs["success"];
                String callId = (String)rs["callId"];
                Hashtable response = isOK ? (Hashtable)rs["response"] : (Hashtable)rs["response"];

                RemoteActionDefinition rad;

                // Entries whose callId is not in the current call are ignored.
                if (!dCurrentCallActionsList.TryGetValue(callId, out rad))
                {
                    continue;
                }

                RemoteAction remoteAction = rad.RA;
                if (remoteAction == null)
                {
                    remoteAction = (RemoteAction)Activator.CreateInstance(ClassUtils.GetType(raInfosProvider.GetFullQualifiedClassName(rad.Name)));
                    remoteAction.Init(rad.Name, Scene, raInfosProvider);
                    rad.RA = remoteAction;
                }

                IEnumerator<RemoteActionsDefinitionsSequence> seqs = rad.Seqs.GetEnumerator();

                // On success only this definition is removed from each of its sequences, so the
                // next definition in each sequence becomes the head offered to the next request.
                if (isOK)
                {
                    // IsCalledResult makes OnResult run once, even when the definition is reached
                    // through several sequences.
                    if (!rad.IsCalledResult)
                    {
                        remoteAction.OnResult(response);
                    }
                    rad.IsCalledResult = true;
                    rad.RA = null;

                    List<RemoteActionsDefinitionsSequence> stack = null;

                    while (seqs.MoveNext())
                    {
                        seqs.Current.RemoveRemoteActionDefinition(rad);
                        if (seqs.Current.IsEmpty())
                        {
                            stacks.TryGetValue(seqs.Current.Urgency, out stack);
                            stack.Remove(seqs.Current);
                        }
                    }
                }
                else
                {
                    // On failure the server's errorId, read as a double, and its errorMessage
                    // build one Error. Every definition still in each sequence of rad receives
                    // that Error, so a failed step abandons the rest of its sequences. Example:
                    // with sequence [rad, b, c], rad, b and c each get OnError once and the
                    // sequence is removed from its stack.
                    List<RemoteActionsDefinitionsSequence> stack = null;
                    Error err = new Error(Convert.ToInt32((double)response["errorId"]), (String)response["errorMessage"]);

                    while (seqs.MoveNext())
                    {
                        IEnumerator<RemoteActionDefinition> seq = seqs.Current.RemoteActions.GetEnumerator();
                        while (seq.MoveNext())
                        {
                            remoteAction = seq.Current.RA;
                            if (remoteAction == null)
                            {
                                remoteAction = (RemoteAction)Activator.CreateInstance(ClassUtils.GetType(raInfosProvider.GetFullQualifiedClassName(seq.Current.Name)));
                                remoteAction.Init(seq.Current.Name, Scene, raInfosProvider);
                                seq.Current.RA = remoteAction;
                            }

                            if (!seq.Current.IsCalledError)
                            {
                                remoteAction.OnError(err);
                            }
                            seq.Current.IsCalledError = true;
                            seq.Current.RA = null;
                            seqs.Current.RemoveRemoteActionDefinition(seq.Current);
                            if (excluRaByActionName.ContainsKey(seq.Current.Name))
                            {
                                excluRaByActionName.Remove(seq.Current.Name);
                            }


                            if (seqs.Current.IsEmpty())
                            {
                                stacks.TryGetValue(seqs.Current.Urgency, out stack);
                                stack.Remove(seqs.Current);
                            }
                        }
                    }
                }

                // This uses rad, the definition the server answered for, whichever branch ran.
                if (excluRaByActionName.ContainsKey(rad.Name))
                {
                    excluRaByActionName.Remove(rad.Name);
                }
            }

            dCurrentCallActionsList = new Dictionary<string, RemoteActionDefinition>();
            currentCallActionsList = new List<RemoteActionDefinition>();

            isProcessing = false;
            Scene.Framer.DeferCallForNextFrame(processStack);

            callNotif = null;
        }

        /// <summary>
        /// Builds the next batch. It returns while a request is in flight; otherwise it refills the
        /// current call from the stacks and hands it to callList. Now heads are always offered,
        /// ASAP and Loosable heads only when the last check found the server reachable, and the
        /// running cost carries from one urgency to the next.
        /// </summary>
        private void processStack(Notif n)
        {
            if (isProcessing)
            {
                return;
            }


            bool isServerReachable = Scene.ServerChecker.WasReachableAtTheLastCheck;

            dCurrentCallActionsList = new Dictionary<string, RemoteActionDefinition>();
            currentCallActionsList = new List<RemoteActionDefinition>();

            float totCost = addRemoteActionsToCall(RemoteActionUrgency.RemoteActionUrgencyNow, 0);
            if (isServerReachable)
            {
                totCost = addRemoteActionsToCall(RemoteActionUrgency.RemoteActionUrgencyASAP, totCost);
                totCost = addRemoteActionsToCall(RemoteActionUrgency.RemoteActionUrgencyLoosable, totCost);
            }

            callList();
        }

        /// <summary>
        /// Walks one urgency's sequences in order, offering only each sequence's first definition,
        /// and stops at the first that would exceed the budget. Example with MaxCostPerCall 50 and
        /// heads costing 20, 20, 20: the total goes 20, then 40, then 60 is refused and later
        /// sequences of this urgency wait; the next urgency still starts from 40. A missing urgency
        /// list returns totCost unchanged.
        /// </summary>
        private float addRemoteActionsToCall(RemoteActionUrgency urgency, float totCost)
        {
            List<RemoteActionsDefinitionsSequence> stack = null;
            int I = 0;
            bool ok = true;



            if (stacks.TryGetValue(urgency, out stack))
            {
                I = 0;
                ok = true;
                while (I < stack.Count && ok)
                {
                    RemoteActionDefinition rad = stack[I].RemoteActionAtIndex(0);
                    ok = addRemoteActionToCall(rad, totCost);
                    if (ok)
                    {
                        totCost += rad.Cost;
                    }

                    I++;
                }
            }


            return totCost;
        }

        /// <summary>
        /// A definition already in the call, as when one Exclu definition heads two sequences,
        /// returns true without being listed again; the caller still adds its Cost to the total.
        /// Any other definition is refused when it would push the total past MaxCostPerCall.
        /// </summary>
        private bool addRemoteActionToCall(RemoteActionDefinition ra, float totCost)
        {
            if (currentCallActionsList.Contains(ra))
            {
                return true;
            }

            if (totCost + ra.Cost > MaxCostPerCall)
            {
                return false;
            }

            currentCallActionsList.Add(ra);
            dCurrentCallActionsList.Add(ra.Id, ra);

            return true;
        }

        /// <summary>
        /// Sends the current call as one request. Each definition becomes an entry with action,
        /// callId and param under query, and its RemoteAction is created first if needed. An empty
        /// call sends nothing and clears the forced timeout.
        /// </summary>
        private void callList()
        {
            if (isProcessing)
            {
                return;
            }
            if (currentCallActionsList.Count == 0)
            {
                forcedCancellingTimeout = -1;
                return;
            }

            isProcessing = true;

            Hashtable mainParam = new Hashtable();
            mainParam.Add("query", new ArrayList());

            RemoteAction remoteAction;
            Hashtable ra;
            // The timeout becomes the largest of the provider's timeout for this fixed key and
            // each sent action's timeout, unless a cancel has forced one.
            float maxTimeOut = raInfosProvider.GetActionTimeOut("DefaultLoremIpsum20121227");
            foreach (RemoteActionDefinition rad in currentCallActionsList)
            {
                if (rad.RA == null)
                {
                    remoteAction = (RemoteAction)Activator.CreateInstance(ClassUtils.GetType(raInfosProvider.GetFullQualifiedClassName(rad.Name)));
                    remoteAction.Init(rad.Name, Scene, raInfosProvider);
                    rad.RA = remoteAction;
                }


                ra = new Hashtable();
                ra.Add("action", rad.RA.Name);
                if (rad.Name == "getToken")
                {
                    DebugMM.BEN.LogError("GET TOKEN => CALLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLLL !");
                }
                ra.Add("callId", rad.Id);
                ra.Add("param", rad.RA.GetParams());
                maxTimeOut = Math.Max(maxTimeOut, raInfosProvider.GetActionTimeOut(rad.Name));
                ((ArrayList)mainParam["query"]).Add(ra);
            }

            // The possibly compressed parameters are both what the scene is notified with and what
            // is sent.
            mainParam = asyncCall.CompressIfNeeded(mainParam);

            Scene.DispatchNotif(new ServerCallInjectionNotif(mainParam));

            if (forcedCancellingTimeout >= 0)
            {
                maxTimeOut = forcedCancellingTimeout;
            }
            asyncCall.Call(mainParam, maxTimeOut);
        }

        /// <summary>
        /// Queues a single action as a one-element sequence.
        /// </summary>
        public void AddRemoteAction(String actionName, RemoteActionUrgency urgency)
        {
            List<String> actionsNames = new List<String>();
            actionsNames.Add(actionName);
            AddRemoteActionsSequence(actionsNames, urgency);
        }

        /// <summary>
        /// Appends a new sequence to the urgency's list and fills it with one definition per name,
        /// in order. For an Exclu action whose definition is still pending, that definition is
        /// reused and linked to this sequence too, so it is sent and answered once for every
        /// sequence holding it. Processing is deferred to the next frame.
        /// </summary>
        public void AddRemoteActionsSequence(List<String> actionsNames, RemoteActionUrgency urgency)
        {
            List<RemoteActionsDefinitionsSequence> stack = null;
            if (!stacks.TryGetValue(urgency, out stack))
            {
                stacks.Add(urgency, stack = new List<RemoteActionsDefinitionsSequence>());
            }

            RemoteActionDefinition rad = null;

            RemoteActionsDefinitionsSequence seq = new RemoteActionsDefinitionsSequence(urgency);
            stack.Add(seq);

            RemoteActionStackingMethod stackingMethod;

            foreach (String name in actionsNames)
            {
                stackingMethod = raInfosProvider.GetActionStackingMethod(name);

                // A new definition is made unless the action is Exclu and a definition is already
                // pending for its name.
                if (stackingMethod != RemoteActionStackingMethod.Exclu || !excluRaByActionName.TryGetValue(name, out rad))
                {
                    rad = new ServerCallsManager.RemoteActionDefinition();
                    rad.Name = name;
                    rad.Cost = raInfosProvider.GetActionCost(name);
                    rad.StackingMethod = stackingMethod;
                    rad.Id = "" + (autoIncActionId++);

                    if (stackingMethod == RemoteActionStackingMethod.Exclu)
                    {
                        excluRaByActionName.Add(name, rad);
                    }
                }

                seq.AddRemoteActionDefinition(rad);
                rad.Seqs.Add(seq);

            }

            Scene.Framer.DeferCallForNextFrame(processStack);
        }

        /// <summary>
        /// Encodes only ASAP sequences, as a JSON object whose sequences array holds one object per
        /// sequence with its action names under actions. Now and Loosable work is left out, and
        /// LoadSerializedCalls reads this same shape.
        /// </summary>
        public String GetSerializedRemainingCalls()
        {
            Hashtable hcalls = new Hashtable();
            ArrayList larr = new ArrayList();
            hcalls.Add("sequences", larr);

            List<RemoteActionsDefinitionsSequence> stack = null;

            if (stacks.TryGetValue(RemoteActionUrgency.RemoteActionUrgencyASAP, out stack))
            {

                foreach (RemoteActionsDefinitionsSequence seq in stack)
                {
                    Hashtable lseq = new Hashtable();
                    larr.Add(lseq);


                    ArrayList lactions = new ArrayList();
                    lseq.Add("actions", lactions);
                    foreach (RemoteActionDefinition rad in seq.RemoteActions)
                    {
                        lactions.Add(rad.Name);
                    }
                }

            }

            return StringToObjectFactory.DefaultJsonParser.EncodeHashtable(hcalls);
        }


        /// <summary>
        /// Does nothing when no request is in flight and no Now sequence is queued. Otherwise a
        /// 0.001 s timeout is set: it applies at once to the running request, or to the next
        /// request callList sends, and it stays set until callList finds nothing to send.
        /// </summary>
        public void CancelCurrentCall()
        {
            List<RemoteActionsDefinitionsSequence> stack = null;
            int l = 0;
            if (stacks.TryGetValue(RemoteActionUrgency.RemoteActionUrgencyNow, out stack))
            {
                l = stack.Count;
            }

            if (!isProcessing && l <= 0)
            {
                return;
            }


            forcedCancellingTimeout = 0.001f;

            if (isProcessing)
            {
                asyncCall.SetTimeout(forcedCancellingTimeout);
            }
        }


        /// <summary>
        /// Each entry is queued as a new ASAP sequence, and each of those also defers processStack.
        /// </summary>
        public void LoadSerializedCalls(String json)
        {
            Hashtable h = StringToObjectFactory.DefaultJsonParser.DecodeToHashtable(json);

            foreach (Hashtable l in (ArrayList)h["sequences"])
            {
                AddRemoteActionsSequence(((ArrayList)l["actions"]).ToList<String>(), RemoteActionUrgency.RemoteActionUrgencyASAP);
            }
        }

        /// <summary>
        /// Unhooks the listeners added in init before destroying the async call.
        /// </summary>
        public override void Destroy()
        {
            asyncCall.RemoveNotifListener("error", onCallFault);
            asyncCall.RemoveNotifListener("complete", onCallResult);
            asyncCall.Destroy();
            Scene.ServerChecker.RemoveNotifListener(Notif.CHANGE, onReachabilityChanged);
            base.Destroy();
        }

        /// <summary>
        /// State of one pending action: its name, cost, stacking method, the Id sent as callId, the
        /// sequences it belongs to, and a RemoteAction that callList or the handlers create on
        /// demand and the handlers clear after use. The IsCalled flags make each callback run once
        /// per definition.
        /// </summary>
        private class RemoteActionDefinition : ICloneable
        {
            public String Name;
            public float Cost;
            public RemoteActionStackingMethod StackingMethod;
            public String Id;
            public RemoteAction RA;
            public IList<RemoteActionsDefinitionsSequence> Seqs = new List<RemoteActionsDefinitionsSequence>();
            public bool IsCalledError = false;
            public bool IsCalledResult = false;

            public RemoteActionDefinition()
            {
            }

            public object Clone()
            {
                return this;
            }
        }

        // Un ensemble de requetes unique, peut être vide.
        private class RemoteActionsDefinitionsSequence
        {
            /// <summary>
            /// Definitions in send order; index 0 is the one offered to the next request. Adding a
            /// definition that is already present is ignored.
            /// </summary>
            private List<RemoteActionDefinition> remoteActions;
            public RemoteActionUrgency Urgency;

            public RemoteActionsDefinitionsSequence(RemoteActionUrgency urgency)
            {
                this.Urgency = urgency;
                remoteActions = new List<RemoteActionDefinition>();
            }

            public void AddRemoteActionDefinition(RemoteActionDefinition remoteActionDefinition)
            {
                if (remoteActions.Contains(remoteActionDefinition))
                {
                    return;
                }
                remoteActions.Add(remoteActionDefinition);
            }

            public void RemoveRemoteActionDefinition(RemoteActionDefinition remoteActionDefinition)
            {
                remoteActions.Remove(remoteActionDefinition);
            }

            public RemoteActionDefinition RemoteActionAtIndex(int index)
            {
                return remoteActions[index];
            }

            public List<RemoteActionDefinition> RemoteActions
            {
                get { return remoteActions.Clone(); }
            }

            public bool IsEmpty()
            {
                return remoteActions.Count < 1;
            }
        }




    }
}
