/*
 * Keeps per-mini-game field values and sends reads and writes either to a local store or to
 * ITGNetworker, depending on IG_MainGame.DemoMode. Initialise stores raw YAML text, and
 * ResumeMiniGame parses it through LoadData into _miniGameData, one dictionary of typed default
 * values per mini game, numbered from 1 in file order. GetData and SetData choose the mini game
 * from IGB_GameStageHandler.CurrentStage minus one. In demo mode they read and replace the local
 * values; otherwise they call the networker, and 2D and 3D array reads still use the local
 * defaults for their sizes. Spin, collect and custom requests go to one shared
 * IG_MiniGameRequestHandler, and EndMiniGame resets the stage only in demo mode.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using YamlDotNet;
using YamlDotNet.RepresentationModel;

namespace LordeLix.IGCommon_2_48 {
	/// <summary>
	/// The class is static, so all its state is process-wide: every caller shares one data store,
	/// one current mini game number and one request handler.
	/// </summary>
	public static class IG_MiniGameClient {

		/// <summary>
		/// Key into _miniGameData used by GetData. It changes only when GetData sees a stage
		/// between 1 and 254, so a stage outside that range reuses the last mini game read.
		/// </summary>
		static int _currentMinigameNumber;

		/// <summary>
		/// Raw YAML from Initialise. It stays null until then, and ResumeMiniGame will not parse
		/// while it is null or empty.
		/// </summary>
		static string _dataFileText = null;
		/// <summary>
		/// The outer key is the mini game's 1-based position in the MiniGames sequence, and the
		/// inner map goes from each FieldName to its boxed default. A new load overwrites fields by
		/// name but never clears the maps, so a field missing from newer YAML keeps its old value.
		/// </summary>
		private static Dictionary<int,Dictionary<string,object>> _miniGameData = new Dictionary<int, Dictionary<string,object>>();
		
		/// <summary>
		/// One handler instance serves every request method below.
		/// </summary>
		private static IG_MiniGameRequestHandler _requestHandler = new IG_MiniGameRequestHandler();
		
		/// <summary>
		/// Only stores the text. Nothing is parsed until ResumeMiniGame, so new text has no effect
		/// on loaded data until the next resume.
		/// </summary>
		public static void Initialise(string MiniGameDataYaml) {
			_dataFileText = MiniGameDataYaml;
		}
		
		/// <summary>
		/// Running mini game number during LoadData. It is reset before each load so numbering
		/// restarts at 1.
		/// </summary>
		static int _miniGameCounter = 0;
		/// <summary>
		/// Expects a root mapping whose MiniGames key holds a sequence. Each entry is a mapping
		/// whose MiniGame key holds a sequence of field mappings with FieldName, Type and
		/// DefaultValue. A missing key throws KeyNotFoundException and a wrong node kind throws
		/// InvalidCastException; either ends the load partway, leaving the fields read so far in
		/// place.
		/// </summary>
		private static void LoadData(int NumberOfSymbols) {
			_miniGameCounter = 0;
			// Index used for sym fields: NumberOfSymbols 3 selects element 2 of the outermost
			// level. Zero symbols gives -1, which throws IndexOutOfRangeException on the first sym
			// field.
			int symNum = (NumberOfSymbols-1);
			
			// The whole text is parsed again on every resume.
			StringReader reader = new StringReader(_dataFileText);
			YamlStream stream = new YamlStream();
			stream.Load(reader);
			
			// Only the first YAML document is read.
			YamlMappingNode mapping = (YamlMappingNode)stream.Documents[0].RootNode;
			YamlSequenceNode fullDataSet = (YamlSequenceNode)mapping.Children[new YamlScalarNode("MiniGames")];
			
			foreach (YamlMappingNode item in fullDataSet.Children) {
				
				YamlSequenceNode fieldDataSet = (YamlSequenceNode)item.Children[new YamlScalarNode("MiniGame")];
				// Incremented before any field is read, so the first mini game gets key 1, not 0.
				_miniGameCounter++;
				
				foreach (YamlMappingNode fieldItem in fieldDataSet.Children) {
					YamlScalarNode fieldName = (YamlScalarNode)fieldItem.Children[new YamlScalarNode("FieldName")];
					YamlScalarNode fieldType = (YamlScalarNode)fieldItem.Children[new YamlScalarNode("Type")];
					
					string fName = fieldName.Value;
					string fType = fieldType.Value;
					
					// The inner dictionary is created on the first field, so a mini game with an
					// empty field list gets no entry and GetData reports it as missing.
					if(!_miniGameData.ContainsKey(_miniGameCounter)) {
						_miniGameData.Add (_miniGameCounter, new Dictionary<string, object>());
					}
					
					// Scalar types are matched exactly, and array types with Contains, so extra
					// words such as sym may appear in the Type text. Within each family the
					// longest form is tested first. int[][][] also contains int[][] and int[], so
					// reversing the order would parse a 3D default with the wrong loop.
					if(fType == "int") {
						YamlScalarNode fieldValue = (YamlScalarNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						// Storing under fName replaces an earlier field of the same name in this
						// mini game, so with duplicate FieldNames the last one wins.
						_miniGameData [_miniGameCounter] [fName] = (Int32.Parse(fieldValue.Value));
						
					} else if(fType.Contains("int[][][]")) {
						// A Type that mentions sym stores only the slice fieldValues[symNum], so
						// the stored value has one dimension fewer than the YAML: int[][][] sym
						// becomes int[][].
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						// Each level is sized from its own node count, so inner arrays may differ
						// in length; the result is jagged, not rectangular.
						int[][][] fieldValues = new int[fieldValue.Children.Count][][];
						int counter = 0;
						// Each child of the outer sequence must itself be a sequence, or the
						// foreach cast throws InvalidCastException.
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new int[reels.Children.Count][];
							int counter2 = 0;
							foreach (YamlSequenceNode symbols in reels.Children) {
								fieldValues[counter][counter2] = new int[symbols.Children.Count];
								int counter3 = 0;
								foreach (YamlScalarNode symbol in symbols.Children) {
									// Int32.Parse throws FormatException or OverflowException on
									// text that is not an in-range integer, and that aborts the
									// whole load.
									fieldValues[counter][counter2][counter3] = Int32.Parse(symbol.Value);
									
									counter3++;
								}
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues [symNum];
						}
						
					} else if(fType.Contains("int[][]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						int[][] fieldValues = new int[fieldValue.Children.Count][];
						int counter = 0;
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new int[reels.Children.Count];
							int counter2 = 0;
							foreach (YamlScalarNode symbol in reels.Children) {
								fieldValues[counter][counter2] = Int32.Parse(symbol.Value);
								
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							// For example, a default [[1,2],[3,4]] with NumberOfSymbols 2 stores
							// {3,4}, an int[].
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("int[]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						int[] fieldValues = new int[fieldValue.Children.Count];
						int counter = 0;
						foreach (YamlScalarNode symbol in fieldValue.Children) {
							fieldValues[counter] = Int32.Parse(symbol.Value);
							
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							// Here the slice is a single int, so the field is stored as a boxed
							// int and must be read with GetData<int>, not int[].
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType == "sbyte") {
						YamlScalarNode fieldValue = (YamlScalarNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						_miniGameData [_miniGameCounter] [fName] = (SByte.Parse(fieldValue.Value));
						
					} else if(fType == "byte") {
						YamlScalarNode fieldValue = (YamlScalarNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						_miniGameData [_miniGameCounter] [fName] = (Byte.Parse(fieldValue.Value));
						
					} else if(fType.Contains("sbyte[][][]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						sbyte[][][] fieldValues = new sbyte[fieldValue.Children.Count][][];
						int counter = 0;
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new sbyte[reels.Children.Count][];
							int counter2 = 0;
							foreach (YamlSequenceNode symbols in reels.Children) {
								fieldValues[counter][counter2] = new sbyte[symbols.Children.Count];
								int counter3 = 0;
								foreach (YamlScalarNode symbol in symbols.Children) {
									fieldValues[counter][counter2][counter3] = SByte.Parse(symbol.Value);
									
									counter3++;
								}
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("sbyte[][]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						sbyte[][] fieldValues = new sbyte[fieldValue.Children.Count][];
						int counter = 0;
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new sbyte[reels.Children.Count];
							int counter2 = 0;
							foreach (YamlScalarNode symbol in reels.Children) {
								fieldValues[counter][counter2] = SByte.Parse(symbol.Value);
								
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("byte[][][]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						byte[][][] fieldValues = new byte[fieldValue.Children.Count][][];
						int counter = 0;
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new byte[reels.Children.Count][];
							int counter2 = 0;
							foreach (YamlSequenceNode symbols in reels.Children) {
								fieldValues[counter][counter2] = new byte[symbols.Children.Count];
								int counter3 = 0;
								foreach (YamlScalarNode symbol in symbols.Children) {
									fieldValues[counter][counter2][counter3] = Byte.Parse(symbol.Value);
									
									counter3++;
								}
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("byte[][]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						byte[][] fieldValues = new byte[fieldValue.Children.Count][];
						int counter = 0;
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new byte[reels.Children.Count];
							int counter2 = 0;
							foreach (YamlScalarNode symbol in reels.Children) {
								fieldValues[counter][counter2] = Byte.Parse(symbol.Value);
								
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("sbyte[]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						sbyte[] fieldValues = new sbyte[fieldValue.Children.Count];
						int counter = 0;
						foreach (YamlScalarNode symbol in fieldValue.Children) {
							fieldValues[counter] = SByte.Parse(symbol.Value);
							
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("byte[]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						byte[] fieldValues = new byte[fieldValue.Children.Count];
						int counter = 0;
						foreach (YamlScalarNode symbol in fieldValue.Children) {
							fieldValues[counter] = Byte.Parse(symbol.Value);
							
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType == "string") {
						YamlScalarNode fieldValue = (YamlScalarNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						_miniGameData [_miniGameCounter] [fName] = (fieldValue.Value);
						
					} else if(fType == "char") {
						YamlScalarNode fieldValue = (YamlScalarNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						// char.Parse needs exactly one character, so a DefaultValue of any other
						// length throws FormatException and stops the load.
						_miniGameData [_miniGameCounter] [fName] = (char.Parse(fieldValue.Value));
						
					} else if(fType.Contains("char[][][]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						char[][][] fieldValues = new char[fieldValue.Children.Count][][];
						int counter = 0;
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new char[reels.Children.Count][];
							int counter2 = 0;
							foreach (YamlSequenceNode symbols in reels.Children) {
								fieldValues[counter][counter2] = new char[symbols.Children.Count];
								int counter3 = 0;
								foreach (YamlScalarNode symbol in symbols.Children) {
									fieldValues[counter][counter2][counter3] = char.Parse(symbol.Value);
									
									counter3++;
								}
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("char[][]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						char[][] fieldValues = new char[fieldValue.Children.Count][];
						int counter = 0;
						foreach (YamlSequenceNode reels in fieldValue.Children) {
							fieldValues[counter] = new char[reels.Children.Count];
							int counter2 = 0;
							foreach (YamlScalarNode symbol in reels.Children) {
								fieldValues[counter][counter2] = char.Parse(symbol.Value);
								
								counter2++;
							}
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else if(fType.Contains("char[]")) {
						bool hasSym = false;
						if(fType.Contains("sym")) {
							hasSym = true;
						}
						YamlSequenceNode fieldValue = (YamlSequenceNode)fieldItem.Children[new YamlScalarNode("DefaultValue")];
						char[] fieldValues = new char[fieldValue.Children.Count];
						int counter = 0;
						foreach (YamlScalarNode symbol in fieldValue.Children) {
							fieldValues[counter] = char.Parse(symbol.Value);
							
							counter++;
						}
						if(!hasSym) {
							_miniGameData [_miniGameCounter] [fName] = fieldValues;
						} else {
							_miniGameData [_miniGameCounter] [fName] = fieldValues[symNum];
						}
						
					} else {
						// An unsupported Type is logged and only that field is skipped; the rest
						// of the mini game still loads.
						Debug.LogError("IG_MiniGameClient: Unsupported type used while parsing minigame server data: " + fType.ToString());
					}
				}
				if (IG_MainGame.DebugMode) {
					Debug.Log("IG_MiniGameClient: Finished importing yaml data for minigame " + _miniGameCounter);
				}
			}
			if (IG_MainGame.DebugMode) {
				Debug.Log("IG_MiniGameClient: Finished importing minigame data from yaml.");
			}
			// The reader is closed only when parsing finished without an exception.
			reader.Close();
		}

		/// <summary>
		/// Must run after Initialise, and before GetData or SetData in demo mode. Non-demo reads of
		/// 2D and 3D arrays also need it, because they take their sizes from the loaded defaults.
		/// </summary>
		public static void ResumeMiniGame(int NumberOfSymbols) {
			_miniGameCounter = 0; //Reset the minigame counter
			// Null or empty text only logs, and any previously loaded data stays in place.
			if(!string.IsNullOrEmpty(_dataFileText)) {
				LoadData(NumberOfSymbols);
			} else {
				Debug.Log ("IG_MiniGameClient: No MiniGame Data File Present, please assign a minigame yaml file in IG_MainGame.");
			}
		}
		
		#region Data IO
		/// <summary>
		/// Retrieve a data field from PFR with the specified name and type.
		/// </summary>
		/// <typeparam name="T">The type of data being requested.</typeparam>
		/// <param name="FieldName">The name of the field to retrieve.</param>
		/// <returns>Returns the data that as requested.</returns>
		public static T GetData<T>(string FieldName) {
			// Stages 0 and 255 leave the previous mini game selected. Otherwise stage n reads key
			// n-1: stage 3 reads the second mini game in the YAML.
			if(IGB_GameStageHandler.CurrentStage > 0 && IGB_GameStageHandler.CurrentStage < 255) {
				_currentMinigameNumber = (IGB_GameStageHandler.CurrentStage -1);
			}
			// Demo mode reads the local dictionary. The stored object itself is returned, so
			// changing a returned array changes the stored value.
			if(IG_MainGame.DemoMode) {
				if(!_miniGameData.ContainsKey(_currentMinigameNumber)) {
					Debug.LogError("IG_MiniGameClient: The minigame you are trying to get information for does not exist: " + _currentMinigameNumber);
					return default(T);
				}
				if(!_miniGameData[_currentMinigameNumber].ContainsKey(FieldName)) {
					Debug.Log("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
					return default(T);
				} else {
					// The check is on the runtime type, so a sym field that was reduced by one
					// dimension fails here if it is requested with its YAML type.
					if(_miniGameData[_currentMinigameNumber][FieldName] is T) {
						return (T)_miniGameData[_currentMinigameNumber][FieldName];
					} else {
						Debug.LogError("IG_MiniGameClient: The type you have asked for does not match the type of data being stored Robin: " + FieldName);
						return default(T);
					}
				}
			} else {
				// Outside demo mode each supported T maps to one networker getter. Scalar reads
				// return whatever the networker yields, with no null check.
				if(typeof(T) == typeof(byte)) {
					byte val = ITGNetworker.GetFieldByte (FieldName);
					return (T)(object)val;
				} else if(typeof(T) == typeof(byte[])) {
					byte[] val = ITGNetworker.GetFieldByteArray(FieldName);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(byte[][])) {
					// The local default only supplies dimensions: the outer length and the length
					// of row 0. The field must exist for the current mini game with exactly this
					// type, or the indexer throws KeyNotFoundException or the cast throws
					// InvalidCastException; an empty default throws on sizer[0].
					byte[][] sizer = (byte[][])_miniGameData[_currentMinigameNumber][FieldName];
					
					byte[][] val = ITGNetworker.GetFieldByteArray2D(FieldName, sizer.Length, sizer[0].Length);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(byte[][][])) {
					byte[][][] sizer = (byte[][][])_miniGameData[_currentMinigameNumber][FieldName];
					// Depth comes from sizer[0][0], so for a jagged default the first row's sizes
					// are passed for every row.
					byte[][][] val = ITGNetworker.GetFieldByteArray3D(FieldName, sizer.Length, sizer[0].Length, sizer[0][0].Length);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(sbyte)) {
					sbyte val = ITGNetworker.GetFieldSByte(FieldName);
					return (T)(object)val;
				} else if(typeof(T) == typeof(sbyte[])) {
					sbyte[] shorterValues = ITGNetworker.GetFieldSByteArray(FieldName);
					// The networker result is copied element by element into a fresh array of the
					// same length, or left null if the networker returned null.
					sbyte[] val = shorterValues != null ? new sbyte[shorterValues.Length] : null;
					for(int i = 0; val != null && i < shorterValues.Length; i++) {
						val[i] = shorterValues[i];
					}
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(sbyte[][])) {
					sbyte[][] sizer = (sbyte[][])_miniGameData[_currentMinigameNumber][FieldName];
					
					sbyte[][] val = ITGNetworker.GetFieldSByteArray2D(FieldName, sizer.Length, sizer[0].Length);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(sbyte[][][])) {
					sbyte[][][] sizer = (sbyte[][][])_miniGameData[_currentMinigameNumber][FieldName];
					sbyte[][][] val = ITGNetworker.GetFieldSByteArray3D(FieldName, sizer.Length, sizer[0].Length, sizer[0][0].Length);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(int)) {
					int val = ITGNetworker.GetFieldInt(FieldName, 0);
					return (T)(object)val;
				} else if(typeof(T) == typeof(int[])) {
					int[] val = ITGNetworker.GetFieldIntArray(FieldName);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(int[][])) {
					int[][] sizer = (int[][])_miniGameData[_currentMinigameNumber][FieldName];
					
					int[][] val = ITGNetworker.GetFieldIntArray2D(FieldName, sizer.Length, sizer[0].Length);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(int[][][])) {
					int[][][] sizer = (int[][][])_miniGameData[_currentMinigameNumber][FieldName];
					int[][][] val = ITGNetworker.GetFieldIntArray3D(FieldName, sizer.Length, sizer[0].Length, sizer[0][0].Length);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(string)) {
					string val = ITGNetworker.GetFieldString(FieldName);
					if(val != null) {
						return (T)(object)val;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(char)) {
					// Chars travel as sbyte. Convert.ChangeType turns the sbyte into a char and
					// throws OverflowException for a negative value.
					sbyte val = ITGNetworker.GetFieldSByte(FieldName);
					return (T)Convert.ChangeType(val, typeof(T));
				} else if(typeof(T) == typeof(char[])) {
					// Here the cast to char is unchecked, so a negative sbyte becomes a high char:
					// -1 becomes U+FFFF.
					sbyte[] val = ITGNetworker.GetFieldSByteArray(FieldName);
					if(val != null) {
						char[] charVal = new char[val.Length];
						for(int i = 0; i < val.Length; i++) {
							charVal[i] = (char)val[i];
						}
						return (T)(object)charVal;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(char[][])) {
					// Sized from the stored char[][] default but read through the sbyte 2D getter,
					// then widened element by element.
					char[][] sizer = (char[][])_miniGameData[_currentMinigameNumber][FieldName];
					
					sbyte[][] val = ITGNetworker.GetFieldSByteArray2D(FieldName, sizer.Length, sizer[0].Length);
					if(val != null) {
						char[][] charVal = new char[val.Length][];
						for(int i = 0; i < val.Length; i++) {
							charVal[i] = new char[val[i].Length];
							for(int j = 0; j < val[i].Length; j++) {
								charVal[i][j] = (char)val[i][j];
							}
						}
						return (T)(object)charVal;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else if(typeof(T) == typeof(char[][][])) {
					char[][][] sizer = (char[][][])_miniGameData[_currentMinigameNumber][FieldName];
					// Same sizing rule as the byte 3D case, and each value is widened to char with
					// the same unchecked cast.
					sbyte[][][] val = ITGNetworker.GetFieldSByteArray3D(FieldName, sizer.Length, sizer[0].Length, sizer[0][0].Length);
					if(val != null) {
						char[][][] charVal = new char[val.Length][][];
						for(int i = 0; i < val.Length; i++) {
							charVal[i] = new char[val[i].Length][];
							for(int j = 0; j < val[i].Length; j++) {
								charVal[i][j] = new char[val[i][j].Length];
								for(int k = 0; k < val[i][j].Length; k++) {
									charVal[i][j][k] = (char)val[i][j][k];
								}
							}
						}
						return (T)(object)charVal;
					} else {
						Debug.LogError("IG_MiniGameClient: The field name you are asking for does not exist: " + FieldName);
						return default(T);
					}
				} else {
					// Any other T, such as long or bool, is logged and returns default(T).
					Debug.LogError("IG_MiniGameClient: Invalid data type requested: " + FieldName);
					return default(T);
				}
			}
		}

		/// <summary>
		/// Sets data to PFR. Field name strings are set in the YAML file.
		/// </summary>
		/// <param name="FieldName">The name of the field being set.</param>
		/// <param name="DataToSet">The data to set to the field.</param>
		public static void SetData(string FieldName, object DataToSet) {
			// Demo mode writes into the local dictionary. Unlike GetData, the key comes straight
			// from the stage with no range check, so stage 0 targets key -1 and fails the lookup
			// below.
			if(IG_MainGame.DemoMode) {
				int mgNum = (IGB_GameStageHandler.CurrentStage-1);
				
				if(!_miniGameData.ContainsKey(mgNum)) {
					Debug.LogError("IG_MiniGameClient: The minigame you are trying to set information for does not exist: " + mgNum);
				} else if(!_miniGameData[mgNum].ContainsKey(FieldName)) {
					Debug.LogError("IG_MiniGameClient: The field name you are trying to set does not exist: " + FieldName);
				} else if(_miniGameData[mgNum][FieldName].GetType() != DataToSet.GetType()) {
					Debug.LogError("IG_MiniGameClient: The types of data you are trying to set do not match: " + FieldName);
				} else if(DataToSet is byte || DataToSet is byte[] || DataToSet is byte[][] || DataToSet is byte[][][] || DataToSet is sbyte || DataToSet is sbyte[] || DataToSet is sbyte[][] || DataToSet is sbyte[][][] || DataToSet is int || DataToSet is int[] || DataToSet is int[][] || DataToSet is int[][][] || DataToSet is string || DataToSet is char || DataToSet is char[] || DataToSet is char[][] || DataToSet is char[][][]) {
					// The caller's object is stored as is, so later changes to a passed array show
					// up in GetData.
					_miniGameData[mgNum][FieldName] = DataToSet;
				} else {
					Debug.LogError("IG_MiniGameClient: You are trying to set data that in not a valid type.");
				}
			} else {
				// Outside demo mode each runtime type goes to one networker setter, and chars and
				// char arrays are narrowed to sbyte first.
				if(DataToSet is byte) {
					ITGNetworker.SetFieldByte(FieldName, (byte)DataToSet);
				}else if(DataToSet is byte[]) {
					ITGNetworker.SetFieldByteArray(FieldName, (byte[])DataToSet);
				}else if(DataToSet is byte[][]) {
					ITGNetworker.SetFieldByteArray2D(FieldName, (byte[][])DataToSet);
				}else if(DataToSet is byte[][][]) {
					ITGNetworker.SetFieldByteArray3D(FieldName, (byte[][][])DataToSet);
				}else if(DataToSet is sbyte || DataToSet is char) {
					// The narrowing is unchecked, so a char above 127 wraps: 200 is sent as -56,
					// and reading it back through GetData<char> then throws OverflowException.
					ITGNetworker.SetFieldSByte(FieldName, DataToSet is char ? (sbyte)(char)DataToSet : (sbyte)DataToSet);
				}else if(DataToSet is sbyte[] || DataToSet is char[]) {
					// Array.ConvertAll builds a new sbyte array and leaves the caller's char array
					// unchanged; the 2D and 3D forms below convert each row the same way.
					ITGNetworker.SetFieldSByteArray(FieldName, DataToSet is char[] ? Array.ConvertAll((char[])DataToSet, c => (sbyte)c) : (sbyte[])DataToSet);
				}else if(DataToSet is sbyte[][] || DataToSet is char[][]) {
					ITGNetworker.SetFieldSByteArray2D(FieldName, DataToSet is char[][] ? Array.ConvertAll((char[][])DataToSet, row => Array.ConvertAll(row, c => (sbyte)c)) : (sbyte[][])DataToSet);
				}else if(DataToSet is sbyte[][][] || DataToSet is char[][][]) {
					ITGNetworker.SetFieldSByteArray3D(FieldName, DataToSet is char[][][] ? Array.ConvertAll((char[][][])DataToSet, plane => Array.ConvertAll(plane, row => Array.ConvertAll(row, c => (sbyte)c))) : (sbyte[][][])DataToSet);
				}else if(DataToSet is int) {
					ITGNetworker.SetFieldInt(FieldName, (int)DataToSet);
				}else if(DataToSet is int[]) {
					ITGNetworker.SetFieldIntArray(FieldName, (int[])DataToSet);
				}else if(DataToSet is int[][]) {
					ITGNetworker.SetFieldIntArray2D (FieldName, (int[][])DataToSet);
				}else if(DataToSet is int[][][]) {
					ITGNetworker.SetFieldIntArray3D (FieldName, (int[][][])DataToSet);
				}else if(DataToSet is string) {
					ITGNetworker.SetFieldString(FieldName, (string)DataToSet);
				}else {
					// Anything else, including null, reaches this branch and sends nothing.
					Debug.LogError ("IG_MinigameClient: You are trying to set data of an invalid type, data in PFR can only be set as byte, sbyte, int, 2D and 3D arrays of these and string.");
				}
			}
		}
		#endregion
		
		#region Request stuff
		/// <summary>
		/// Request a spin.
		/// </summary>
		public static void RequestSpin() {
			// Every request goes through the single shared handler, and these methods add no
			// checks of their own.
			_requestHandler.RequestSpin();
		}

		/// <summary>
		/// Request a collect.
		/// </summary>
		public static void RequestCollect() {
			_requestHandler.RequestCollect();
		}

		/// <summary>
		/// Request a custom request.
		/// </summary>
		/// <param name="ActionID">The action ID of the request being done.</param>
		public static void RequestCustom(byte ActionID) {
			_requestHandler.RequestCustom(ActionID);
		}
		#endregion
		
		#region Lights, Camera, SPLAT!
		/// <summary>
		/// Ends the mini game and causes the whole lights flashing screen thing to activate.
		/// </summary>
		public static void EndMiniGame() {
			// Demo mode ends the feature locally in a fixed order: credit the win, set the stage
			// byte to 0, then call CheckStage.
			if(IG_MainGame.DemoMode) {
				// The feature's win goes into demo credit first, as the server's bookkeeping reports it.
				IG_GambleFabricator.PayDemoCredit(IGB_GameStageHandler.GetAmountWonOnFeature());
				ITGNetworker.SetDummyByte("GameState_Stage", 0);
				IGB_GameStageHandler.CheckStage();
			} else {
				// Outside demo mode this only logs an error and changes nothing.
				Debug.LogError("IG_MiniGameClient: Only the server can tell you when the minigame has ended in play for real.");
			}
		}
		#endregion
	}
}
