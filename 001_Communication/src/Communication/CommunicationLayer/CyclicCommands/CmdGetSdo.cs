/*
 * Generic read of a single SDO whose type code is looked up from the CLR type in
 * SdoTypeToEnum.Map. On success the decoded object goes to the callback given at construction, and
 * on failure the base error reporting runs.
 */
using System;
using MeldaRo.Communication.CommunicationLayer.Sdo;
using MeldaRo.ProjectConfiguration.Target.Protocol;

namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
    internal class CmdGetSdo<TSdoType> : CyclicCommandBase
        where TSdoType : class, new()
    {
        public delegate void OnFeedback(TSdoType sdo);
        
        private readonly OnFeedback myOnFeedback;        

        public CmdGetSdo(CommunicationData communicationData, OnFeedback onFeedback)
            : base(communicationData)
        {
            myOnFeedback = onFeedback;
            
            // A fresh TSdoType instance serves as the container's payload for the read, and the
            // module index is fixed at 0.
            SdoCommitter.Add(new SdoContainerSerializableObject(
                communicationData.Information.StationId, 0, SdoTypeToEnum.Map[typeof(TSdoType)], ProtocolCommandTypes.Read, Activator.CreateInstance<TSdoType>()));
        }

        protected override string CommandName
        {
            get
            {
                // Yields "CmdGet" followed by the mapped enum name, which ToString puts into log
                // lines.
                return string.Format("CmdGet{0}", SdoTypeToEnum.Map[typeof(TSdoType)]);
            }
        }

        public override void HandleCommunicationFeedback()
        {
            if (IsFinishSuccessful)
            {
                myOnFeedback.Invoke(SdoCommitter.Get<TSdoType>(SdoTypeToEnum.Map[typeof(TSdoType)]));
            }
            else
            {
                base.HandleCommunicationFeedback();
            }
        }
    }
}
