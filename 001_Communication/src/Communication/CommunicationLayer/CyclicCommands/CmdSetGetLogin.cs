namespace MeldaRo.Communication.CommunicationLayer.CyclicCommands
{
	using System;
	using NLog;
    using MeldaRo.Communication.CommunicationLayer.Sdo;
    using MeldaRo.Communication.Interfaces;
    using MeldaRo.ProjectConfiguration.Target.Sdo;
    using MeldaRo.Tools;

	/// <summary>
	/// Cyclic command class for setting and getting the user login.
	/// </summary>
	internal class CmdSetGetLogin : CmdSetSdo<Login>
	{
		#region Constructors and Destructors

		/// <summary>
		/// Constructor of the <see cref="CmdSetGetLogin"/> class.
		/// </summary>
		/// <param name="communicationData">Object with all communication data.</param>
		/// <param name="sdoData">User login data.</param>
		public CmdSetGetLogin(CommunicationData communicationData, Login sdoData)
            : base(communicationData, true, sdoData)
		{
		}

		#endregion

		#region Methods

		/// <inheritdoc />
		public override void HandleCommunicationFeedback()
		{
			if (this.IsFinishSuccessful)
			{
				Login login = this.ProcessLogin();
                this.CommunicationData.CommunicationLayerFeedback.OnGetLogin(login);
			}
			else
			{
				this.CommunicationData.CurrentUser = null;
				base.HandleCommunicationFeedback();
			}
		}

        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Retrieves the login and stores it in the current user.
		/// </summary>
		protected Login ProcessLogin()
		{
			Login login = this.SdoCommitter.Get<Login>(SdoTypes.Login);

			this.CommunicationData.CurrentUser = login;

			Logger.Info("User {0} login was done successfully.", login.UserNameString);

			return login;
		}

		/// <inheritdoc />
		protected override void QueryFinishState(ref ErrorTypes result)
		{
			if (result.IsOk())
			{
				Login login = this.SdoCommitter.Get<Login>(SdoTypes.Login);

				// check, if the station sent an empty clear text password
				if ((login.PasswordType != Login.PasswordTypes.NotUsed) || (!login.IsPasswordEmpty))
				{
					// report corrupt SDO
					result = ProtocolErrorTypes.InvalidSdoContent;

                    Logger.Error("Invalid SDO content: password type = {0}, password length = {1}", login.PasswordType, login.Password != null ? login.Password.Length : 0);
				}
			}
			else if (BasicCommunicationErrors.WrongPassword == result)
			{
				result = ProtocolErrorTypes.WrongPasswordProtectionLevel;
			    Logger.Error("Invalid password.");
			}
		}

		#endregion
	}
}
