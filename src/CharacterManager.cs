/*
 * Tracks which of the nine cat characters are unlocked, persists that list, and applies the
 * matching texture or locked material to a character mesh. States are kept in a list indexed by
 * character number, loaded in Setup, padded to the full count and saved back on every change.
 * Setup always unlocks character 0, which the random-character loop relies on to end.
 * Locked-character queries build a fresh list of indices each time, used for the unlock-all check
 * and random prize picks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GakeNeko
{
    public class CharacterManager : Belravio.Singleton<CharacterManager>
    {
        /// <summary>
        /// Character numbers double as indices into the state list and as texture numbers.
        /// </summary>
        public const int CharacterTypeWhite     = 0;
        public const int CharacterTypeBrown     = 1;
        public const int CharacterTypeCalico    = 2;
        public const int CharacterTypePanda     = 3;
        public const int CharacterTypeBlack     = 4;
        public const int CharacterTypeAil       = 5;
        public const int CharacterTypePig       = 6;
        public const int CharacterTypeBear      = 7;
        public const int CharacterTypeDigital   = 8;
        public const int NumOfCharacterType     = 9;

        /// <summary>
        /// Values stored per character in the saved state array.
        /// </summary>
        private const int StateLocked   = 0;
        private const int StateUnlocked = 1;
        private List<int> states;
        private int selectedCharacter;
        public Material normalMaterial;
        public Material lockedMaterial;
        protected override void Setup()
        {
            SetupCharacterStates();
            // Runs after padding so index 0 exists; character 0 is therefore unlocked on every
            // launch.
            UnlockCharacter(0);
            selectedCharacter = PreferenceManager.LoadSelectedCharacterNo();
        }
        private void SetupCharacterStates()
        {
            states = new List<int>();
            var loadStates = PreferenceManager.LoadCharacterStates();
            if(loadStates != null)
            {
                states.AddRange(loadStates);
            }
            // Older or missing saves are extended with locked entries, e.g. 7 saved states get 2
            // locked ones appended, and the result is saved. Longer lists are kept as is.
            if(states.Count<NumOfCharacterType)
            {
                for(int i=states.Count; i<NumOfCharacterType; i++)
                {
                    states.Add(StateLocked);
                }
                PreferenceManager.SaveCharacterStates(states.ToArray());
            }
        }
        public bool IsUnlocked(int characterNo)
        {
            // Out-of-range numbers read as locked instead of throwing.
            if(characterNo < states.Count)
            {
                return states[characterNo] == StateUnlocked;
            }
            return false;
        }
        public void UnlockCharacter(int characterNo)
        {
            // Numbers past the list are ignored; each unlock saves the whole array.
            if(characterNo < states.Count)
            {
                states[characterNo] = StateUnlocked;
                PreferenceManager.SaveCharacterStates(states.ToArray());
            }
        }
        public bool IsUnlockAll()
        {
            var list = MakeLockedCharacterList();
            return list.Count == 0;
        }
        public int ChooseRandomLockedCharacter()
        {
            // Falls back to character 0 when nothing is locked.
            int character = CharacterTypeWhite;
            var list = MakeLockedCharacterList();
            if(list.Count > 0)
            {
                int rand = UnityEngine.Random.Range(0, list.Count);
                character = list[rand];
            }
            return character;
        }
        private List<int> MakeLockedCharacterList()
        {
            var list = new List<int>();
            // i tracks the list position so the result holds character numbers, not states.
            int i = 0;
            foreach(int state in states)
            {
                if(state == StateLocked)
                {
                    list.Add(i);
                }
                i += 1;
            }
            return list;
        }
        public void SelectCharacter(int type)
        {
            selectedCharacter = type;
            PreferenceManager.SaveSelectedCharacterNo(selectedCharacter);
        }
        public int GetGameCharacterType()
        {
            int character = selectedCharacter;
            var enableRandom = PreferenceManager.LoadEnableRandomCharacter();
            if(enableRandom == true)
            {
                // Starts at a random character and walks forward, wrapping past 8 to 0, until an
                // unlocked one is found. Example: start 6 with 6, 7 and 8 locked lands on 0.
                // Character 0 is unlocked in Setup, so the walk finds one.
                int start = UnityEngine.Random.Range(CharacterTypeWhite, NumOfCharacterType);
                int i = start;
                while(true)
                {
                    if(IsUnlocked(i) == true)
                    {
                        character = i;
                        break;
                    }
                    else
                    {
                        i += 1;
                        if(i>=NumOfCharacterType)
                        {
                            i = CharacterTypeWhite;
                        }
                    }
                }            
            }
            return character;
        }
        public int GetNumOfUnlockedCharacter()
        {
            int n = 0;
            foreach(var state in states)
            {
                if(state == StateUnlocked)
                {
                    n += 1;
                }
            }
            return n;
        }
        private Texture LoadTextureFromResource(int type)
        {
            // Two-digit number, e.g. type 3 loads Textures/cat_03.
            var path = string.Format("Textures/cat_{0:D2}", type);
            return Resources.Load(path) as Texture;
        }
        private void CleanupMaterial(SkinnedMeshRenderer meshRenderer)
        {
            if(meshRenderer.materials != null)
            {
                // Only the first material's texture is cleared before the array is replaced.
                var mat = meshRenderer.materials[0];
                if(mat.mainTexture != null)
                {
                    mat.mainTexture = null;
                }
            }
        }
        public void ApplyMaterial(int type, GameObject skinMesh)
        {
            var meshRenderer = skinMesh.GetComponent<SkinnedMeshRenderer>();
            CleanupMaterial(meshRenderer);
            // Numbers above 8 use the last character's texture.
            type = Mathf.Min(type, CharacterTypeDigital);
            // Replaced with a one-element array holding normalMaterial, then the texture is set on
            // that element.
            meshRenderer.materials = new Material[]{normalMaterial};
            meshRenderer.materials[0].mainTexture = LoadTextureFromResource(type);
        }
        public void ApplyMaterial(GameObject skinMesh)
        {
            var meshRenderer = skinMesh.GetComponent<SkinnedMeshRenderer>();
            CleanupMaterial(meshRenderer);
            // Locked characters use lockedMaterial with no texture loaded.
            meshRenderer.materials = new Material[]{lockedMaterial};
        }
    }
}
