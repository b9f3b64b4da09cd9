using UnityEngine;
using System.Collections.Generic;
using System;

namespace LordeLix.IGCommon_2_48 {
    /// <summary>
    /// Patches a mini-game YAML text with server values. The server data's first line lists field
    /// names separated by commas; from line NEW_YAML_REDUNDANT_LINES on, each line holds "name:"
    /// followed by a base64 value.
    /// </summary>
    [Serializable]
    public class IG_MinigameYamlUpdater : MonoBehaviour {
        protected const int FIELD_LENGTH = 4; //Number of characters between the field name and it's datafield
        protected const int NEW_YAML_REDUNDANT_LINES = 2; //In the cases the values we want to insert is commented make sure this is 1 less than the actual data index required in the yaml file.
        /// <summary>
        /// In the template the type line sits one line below a field name and the value line two
        /// lines below.
        /// </summary>
        protected const int VALUE_LINE_DIFFERENCE = 2;

        //debug only
        [SerializeField, Tooltip("Debug Info"), TextArea(3, 10)]
        protected string _lastDefaultYaml;
        [SerializeField, TextArea(3, 10)]
        protected string _lastProcessedYaml;
        //debug only

        public virtual string ReplaceYamlFields(string yamlFile, string newFieldData, YamlMappingData[] mappingData = null){
            _lastDefaultYaml = yamlFile;

            if(newFieldData != null){
                string yamlFileNew = string.Empty;
                // Carriage returns are stripped so CRLF and LF input split the same and no line
                // keeps a trailing "\r".
                string[] yamlFileLines = yamlFile.Replace("\r", string.Empty).Split('\n');
                string[] newYamlFile = newFieldData.Replace("\r", string.Empty).Split('\n');
                // RemoveEmptyEntries drops empty names left by doubled or trailing commas.
                List<string> capturedFields = new List<string>(newYamlFile[0].Split(new char[] { ',' },System.StringSplitOptions.RemoveEmptyEntries));

                //if a field is different from what is in the mini game yaml, swap it as this is dynamic this does not need to return anything.
                for(int i = 0; mappingData != null && i < mappingData.Length; i++){
                    for(int k = NEW_YAML_REDUNDANT_LINES; k < newYamlFile.Length; k++){
                        for(int j = 0; j < capturedFields.Count; j++){
                            // A mapped field is renamed to its client name in both the data line
                            // and capturedFields, so all later lookups use the client name.
                            if(mappingData[i].serverYamlField == capturedFields[j] && newYamlFile[k].StartsWith(capturedFields[j] + ":")){
                                newYamlFile[k] = newYamlFile[k].Replace(capturedFields[j], mappingData[i].clientYamlField);
                                capturedFields[j] = mappingData[i].clientYamlField;
                            }
                        }
                    }
                }

                //now use the capturedFields array to get the data from server
                Dictionary<string, string> newYamlFieldData = new Dictionary<string, string>();
                for(int i = 0; i < capturedFields.Count; i++){
                    for(int j = NEW_YAML_REDUNDANT_LINES; j < newYamlFile.Length; j++){
                        // Only the first data line of a field name is used for that field.
                        if(!newYamlFieldData.ContainsKey(capturedFields[i]) && newYamlFile[j].StartsWith(capturedFields[i] + ":")){
                            newYamlFieldData.Add(capturedFields[i], newYamlFile[j].Replace(capturedFields[i] + ":", string.Empty));
                        }
                    }
                }

                //construct the new file
                for(int i = 0; i < yamlFileLines.Length; i++){
                    for(int k = 0; k < capturedFields.Count; k++){

                        // Each field patches only the first template line that ends with its
                        // whole name, because its entry is removed afterwards. Such a line needs
                        // two more lines after it, or the index runs past the array.
                        if(newYamlFieldData.ContainsKey(capturedFields[k]) && yamlFileLines[i].TrimEnd().EndsWith(" " + capturedFields[k])){
                            //change the next line in the data we alter the next line now to accomodate the numbers down the line                    
                            string type = yamlFileLines[i + VALUE_LINE_DIFFERENCE - 1];
                            yamlFileLines[i + VALUE_LINE_DIFFERENCE] = FormatDataField(yamlFileLines[i + VALUE_LINE_DIFFERENCE], newYamlFieldData[capturedFields[k]], type);
                            newYamlFieldData.Remove(capturedFields[k]);
                        }
                    }
                    // Every line, including the last, is written back followed by "\n".
                    yamlFileNew += yamlFileLines[i] + "\n";
                }
                _lastProcessedYaml = yamlFileNew;
                return yamlFileNew;
            }
            // With no server data the template is not patched and null is returned.
            _lastProcessedYaml = "<NONE>";
            return null;     
        }

        /// <summary>
        /// A quoted "byte" or "int" type yields only the first value. Array types yield every value
        /// followed by a comma, e.g. ints 1 and 2 give "1,2,". Any other type yields an empty
        /// string.
        /// </summary>
        public virtual string ParseBase64ToString(string base64, string type){
            string processedValue;

            if(type.Contains("\"byte\"")){
                Debug.Log("Returning Byte: " + Convert.FromBase64String(base64)[0]);
                processedValue = Convert.FromBase64String(base64)[0].ToString();
                return processedValue;
            }
            else if(type.Contains("\"int\"")){
                // Fewer than 4 bytes make GetIntArray return null, so this indexing throws.
                int data = GetIntArray(Convert.FromBase64String(base64))[0];
                Debug.Log("Returning Int: " + data);
                processedValue = data.ToString();
                return processedValue;
            }
            else {
                processedValue = string.Empty;
                byte[] nonIntData = Convert.FromBase64String(base64);
                int[] intData = new int[0];
                if (type.Contains("int[]")) {
                    intData = GetIntArray(nonIntData);
                    for (int i = 0; i < intData.Length; i++) {
                        processedValue += intData[i] + ",";
                    }
                }
                if (type.Contains("byte[]")) {
                    for (int i = 0; i < nonIntData.Length; i++) {
                        processedValue += nonIntData[i] + ",";
                    }
                }
                return processedValue;
            }
        }

        protected int[] GetIntArray(byte[] data) {
            int count;
            int readPos;

            // Bytes beyond the last multiple of 4 are ignored, e.g. 10 bytes give 2 ints.
            count = data.Length / 4;
            if (count == 0) {
                Debug.Log("IG_MinigameYamlUpdater: buffer too short to read int array");
                return null;
            }
            
            // Generate array.
            int[] array = new int[count];
            for (readPos = 0; readPos < count; readPos++) {
                array[readPos] = GetIntUnflipped(data, readPos);
            }
            return array;
        }

        protected int GetIntUnflipped(byte[] data, int index = 0) {
            // Reads bytes 4*index to 4*index+3 in buffer order, e.g. index 2 reads bytes 8 to 11.
            if (data != null && data.Length >= (index + 1) * 4) {
                int i;
                byte[] localData = new byte[4];
                for (i = 0; i < 4; i++) {
                    localData[i] = data[i + (4*index)];
                }
                // Go forwards through byte array to generate int.
                return BitConverter.ToInt32(localData, 0);
            }

            Debug.Log("IG_MinigameYamlUpdater: problem parsing unflipped int32 at index " + index + " in buffer");
            return -1;
        }

        /// <summary>
        /// Scalar types replace the whole value line. Array types keep the old line's layout and
        /// replace element text in place.
        /// </summary>
        public virtual string FormatDataField(string oldData, string newData, string type) {
            newData = ParseBase64ToString(newData, type);
            //depending on type our formatting will require a new section

            if(type.Contains("[]")){
                string[] oldDataSplitArray = oldData.Split(new char[] { ',', '[', ']', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                string[] newDataSplitArray = newData.Split(new char[] { ',', '[', ']', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                //inform developer if we are trying to go pass the length of the array we will delete data to be safe if this happens
                if (oldDataSplitArray.Length < newDataSplitArray.Length){
                    Debug.LogError("Data being injected into the mini-game YAML is larger than expected. Please check what the server is sending is in the correct format.");
                }
                string yamlFile = string.Empty;
                int oldDataIndex = 0;
                int newDataIndex = 0;
                // Every run of characters other than comma, bracket and space counts as an
                // element, including any label on the line. A shorter new array fills the tail,
                // e.g. old "[1, 2, 3, 4]" with new "7,8," gives "[1, 2, 7, 8]".
                int arrayDifference = oldDataSplitArray.Length - newDataSplitArray.Length;
                for(int i = 0; i < oldData.Length; i++) { 
                    //we have located a number in the string
                    if(oldData[i] != ',' && oldData[i] != '[' && oldData[i] != ']' && oldData[i] != ' ') {
                        if(newDataIndex >= arrayDifference){
                            yamlFile += newDataSplitArray[(newDataIndex - arrayDifference)];
                        }
                        else {
                            yamlFile +=  oldData.Substring(i, oldDataSplitArray[newDataIndex].Length);
                        }
                        //advance the position by the length of the number we inputted ignore comma as would mean it is a double digit
                        i += oldDataSplitArray[newDataIndex].Length - 1;
                        newDataIndex++;
                    }
                    else {
                        yamlFile += oldData[i];
                    }
                }
                Debug.Log("Used Minigame Data: " + yamlFile);
                return yamlFile;
            }
            else {
                Debug.Log("Used Minigame Data: " + newData);
                // The returned text is the whole value line, indented by eight spaces under the
                // DefaultValue key.
                return "        DefaultValue: " + newData;
            }
        }
    }
}
