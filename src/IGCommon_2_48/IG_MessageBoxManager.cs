using UnityEngine;
using System.Collections.Generic;

using System.IO;

using YamlDotNet.Serialization;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48
{
	/*
	 * Static class that manages all message boxes prefabricated for use in the project.
	 */
	public static class IG_MessageBoxManager 
	{

		#region Variables

		// Delegate Caller
		public static event System.EventHandler<IG_Event_DisplayMessageBoxEventArgs> DisplayMessageBox;
		/// <summary>
		/// Top-level key in the YAML root mapping; its value must be a sequence of message entries.
		/// </summary>
		public const string YAML_KEY = "messages";

		/*
		 * Gets or sets all the message info that is populated via the YAML file. Containing the ID (key), title, message, and instruction.
		 */
		public static Dictionary<string, MessageData> Messages { get; private set; }

		/*
		 * Struct that contains all message information, which is populated through the YAML file. The message IDs are the keys of the message dictionary.
		 */
		public struct MessageData
		{
			/// <summary>
			/// After loading, holds the entry's id when the YAML tag is empty, and this is what
			/// listeners receive as the ID.
			/// </summary>
			public string tag;
			public string title;
			public string message;
			/// <summary>
			/// An empty instruction reaches listeners as null, not as an empty string.
			/// </summary>
			public string instruction;
		}
		#endregion

		#region MessageCenter

		/*
		 * Initialising the Message box manager with the YAML file.
		 */
		public static void Initialise( string YAMLdata )
		{
			// Unsubscribing first keeps repeated Initialise calls from attaching the handlers
			// twice, which would raise two message boxes per failure.
			IG_SlotNetworker.RequestFailed -= HandleRequestFailed;
			IG_SlotNetworker.RequestFailed += HandleRequestFailed;
			
			IG_QuickDeposit.ConnectionError -= HandleQuickDepositConnectionError;
			IG_QuickDeposit.ConnectionError += HandleQuickDepositConnectionError;

			// Until this runs, Messages is null, so HasPresetMessage and NewPresetMessageBox throw
			// NullReferenceException.
			LoadData(YAMLdata);
		}

		/*
		 * Loads all the YAML data, into the dictionary of Message Data.
		 */
		static void LoadData( string YAMLdata )
		{
			StringReader reader = new StringReader(YAMLdata);
			YamlStream stream = new YamlStream();
			stream.Load(reader);

			// Only the first YAML document is read; a root that is not a mapping throws
			// InvalidCastException.
			YamlMappingNode mapping = (YamlMappingNode)stream.Documents[0].RootNode;	// Root Node

			// Clear the dictionary.
			Messages = new Dictionary<string, MessageData>();
			
			// Grab the sequence.
			YamlSequenceNode sequence = (YamlSequenceNode)mapping.Children[new YamlScalarNode(YAML_KEY)];
			// Every entry must be a mapping with id, tag, title, message and instruction. A
			// missing key throws KeyNotFoundException, leaving the dictionary with only the
			// entries loaded before it.
			foreach (YamlNode messageNode in sequence.Children)
			{
				// Grab all the mappings
				YamlScalarNode id = (YamlScalarNode)((YamlMappingNode)messageNode).Children[new YamlScalarNode("id")];
				YamlScalarNode tag = (YamlScalarNode)((YamlMappingNode)messageNode).Children[new YamlScalarNode("tag")];
				YamlScalarNode title = (YamlScalarNode)((YamlMappingNode)messageNode).Children[new YamlScalarNode("title")];
				YamlScalarNode message = (YamlScalarNode)((YamlMappingNode)messageNode).Children[new YamlScalarNode("message")];
				YamlScalarNode instruction = (YamlScalarNode)((YamlMappingNode)messageNode).Children[new YamlScalarNode("instruction")];

				// A duplicate id throws ArgumentException on Add, leaving later entries unloaded.
				MessageData data = new MessageData();
				data.title = title.Value;
				data.message = message.Value;
				// Example: id "Network Error" with an empty tag gets the tag "Network Error".
				if ( string.IsNullOrEmpty(tag.Value) )
				{
					data.tag = id.Value;
				}
				else
				{
					data.tag = tag.Value;
				}
				data.instruction = instruction.Value;

				// Add new node to dictionary.
				Messages.Add(id.Value, data);
			}


			reader.Close();
		}

		/*
		 * Handles event received when a request fails. Clears any existing message boxes, shows a timeout or network error message, and flags the user for log out if the server asks for it.
		 * 
		 * Parameters:
		 * 		object sender - the object that raised the event invoke (IG_SlotNetworker)
		 * 		IG_Event_RequestFailed e - any arguments passed with the event invoke
		 */
		static void HandleRequestFailed(object sender, IG_Event_RequestFailed e)
		{
			// Clear Any Existing
			ClearMessageBoxes();
			
			// Show the message.
			if(ITGNetworker.ServerResponseCode() == 10)
			{
				// Response code 10 selects the timeout text, and any other code the network text.
				// If the ID is absent from the YAML, only an error is logged.
				NewPresetMessageBox("Server Timeout");
			}
			else
			{
				NewPresetMessageBox("Network Error");
			}
			
			// Check if player should be logged out.
			if(ITGNetworker.ServerLogoutCode() == 1)
			{
				// This only sets the flag; no logout happens in this handler.
				IG_SlotNetworker.ShouldLogOut = true;
				Debug.Log("Telling Slot Networker to log out the user.");
			}
		}
		
		/*
		 * Handles event received when the quick deposit has a connection error. Clears any existing message boxes and shows a network error message.
		 * 
		 * Parameters:
		 * 		object sender - the object that raised the event invoke (IG_QuickDeposit)
		 * 		IG_QD.IG_Event_ConnectionError e - any arguments passed with the event invoke
		 */
		static void HandleQuickDepositConnectionError(object sender, IG_QD.IG_Event_ConnectionError e)
		{
			// Clear Any Existing
			ClearMessageBoxes();
			
			// Show the message.
			NewPresetMessageBox("Network Error");
		}

		#endregion

		#region MessageBoxCreation

		/*
		 * Create a new preset Message Box without any format arguments.
		 * 
		 * Parameters:
		 * 		ID - an ID that is used in the YAML file, to retrieve requested message box string data.
		 */
		public static void NewPresetMessageBox( string ID )
		{
			// Null args makes the text show verbatim, so braces in it need no escaping.
			NewPresetMessageBox( ID, null );
		}

		/*
		 * Asks whether the manager has requested preset message box or not
		 * 
		 * Parameter:
		 * 		ID - the id of the preset message
		 * 
		 * Returns:
		 * 		bool - whether the manager has the preset message or not
		 */
		public static bool HasPresetMessage( string ID )
		{
			// A null ID throws ArgumentNullException from ContainsKey.
			return Messages.ContainsKey(ID);
		}
		
		/*
		 * Creates a new preset message box, using the ID string key to pull the message from the YAML file. Args are optional, placed into the message string where {0} is, and {1} etc respectively.
		 * 
		 * Parameters:
		 * 		string ID - the ID of the message to create from the YAML file.
		 * 		params string[] args - Optional this string array is used to populate the message where there is a place holder.
		 *
		 * Returns:
		 * 		void - none
		 */
		public static void NewPresetMessageBox( string ID, params string[] args )
		{
			// Check whether id provided exists from YAML file input.
			if ( Messages.ContainsKey( ID ) )
			{
				// If instruction is empty then call function without instruction.
				if( string.IsNullOrEmpty(Messages[ID].instruction) )
				{
					// Check whether arguments have been provided
					if( args == null )
					{
						NewMessageBox( Messages[ID].tag, Messages[ID].title, Messages[ID].message );
					}
					else
					{
						// Example: message "You won {0} credits" with args {"50"} gives "You won
						// 50 credits". Literal braces must be doubled, and an index beyond args
						// throws FormatException.
						NewMessageBox( Messages[ID].tag, Messages[ID].title, string.Format(Messages[ID].message, args) );
					}
				}
				// If instruction wasn't empty then call function with field.
				else
				{
					// Check whether arguments have been provided
					if( args == null )
					{
						NewMessageBox( Messages[ID].tag, Messages[ID].title, Messages[ID].message, Messages[ID].instruction );
					}
					else
					{
						NewMessageBox( Messages[ID].tag, Messages[ID].title, string.Format(Messages[ID].message, args), Messages[ID].instruction );
					}
				}
				
			}
			else
			{
				// An unknown ID shows nothing and throws nothing.
				Debug.LogError("ID \"" + ID + "\" does not exist in the YAML file. No message will be shown.");
			}
		}
		
		/*
		 * Creates a new message box using just a Tag and a Message. (usually a tag and then the server response message)
		 * 
		 * Parameters:
		 * 		string ID - id used for tracking exceptions on the server.
		 * 		string Message - the message that generally comes from the server response.
		 * 
		 * Returns:
		 * 		void - none
		 */
		public static void NewMessageBox( string ID, string Message )
		{
			// Create the Request Message Box
			RaiseDisplayMessageBoxEvent(ID, null, Message, null);
		}

		/*
		 * Creates a new message box, passing the label data on to the display listeners.
		 * 
		 * Parameter:
		 * 		ID - the id passed in
		 * 		Title - title that is displayed
		 * 		Message - the message to show to the player.
		 * 
		 * Returns:
		 * 		void - none
		 */
		public static void NewMessageBox( string ID, string Title, string Message )
		{
			// Listeners receive a null instruction from this overload.
			RaiseDisplayMessageBoxEvent(ID, Title, Message, null);
		}

		/*
		 * Creates a new message box, passing the label data on to the display listeners.
		 * 
		 * Parameter:
		 * 		string ID - the id passed in
		 * 		string Title - title that is displayed
		 * 		string Message - the message to show to the player.
		 * 		string Instruction - any instructions that are necessary.
		 * 
		 * Returns:
		 * 		void - none
		 */
		public static void NewMessageBox( string ID, string Title, string Message, string Instruction )
		{
			RaiseDisplayMessageBoxEvent(ID, Title, Message, Instruction);
		}
		
		/*
		 * Show the given message box.
		 *
		 * Parameter:
		 * 		string ID - the id to show to the player.
		 * 		string TitleToDisplay - title to show to the player.
		 * 		string MessageToDisplay - message to show to the player.
		 * 		string InstructionToDisplay - instruction to show to the player.
		 */
		static void RaiseDisplayMessageBoxEvent(string ID, string TitleToDisplay, string MessageToDisplay, string InstructionToDisplay)
		{
			// With no listener, the message is dropped and only a log line is written.
			if(DisplayMessageBox != null)
			{
				// Sender is null because the class is static. Listeners run synchronously, so an
				// exception in one propagates to the caller.
				DisplayMessageBox (null, new IG_Event_DisplayMessageBoxEventArgs (ID, TitleToDisplay, MessageToDisplay, InstructionToDisplay));
			}
			else
			{
				Debug.Log("IG_MessageBox > Warning: No listener for Display Message Box.");
			}
		}

		/*
		 * Remove any existing message boxes from the screen.
		 * 
		 * Parameters:
		 * 		void - none
		 * 
		 * Returns:
		 * 		void - none
		 */
		public static void ClearMessageBoxes()
		{		
			// Remove all the message boxes currently active.
			IGB_MessageBox.ClearMessageBoxes();
		}

		/*
		 * Check if a message box is active.
		 * 
		 * Parameters:
		 * 		void - none
		 * 
		 * Returns:
		 * 		bool - true if a message box is active
		 */
		public static bool IsMessageBoxActive ()
		{
			return IGB_MessageBox.IsMessageBoxActive();
		}

		#endregion

	}
}
