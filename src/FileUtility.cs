using System;
using Microsoft.Xna.Framework;
using System.Xml.Serialization;

namespace Solrizo
{
    /// <summary>
    /// Holds the data types used for saved high scores.
    /// </summary>
    public class FileUtility
    {
        #region High Score
        /// <summary>
        /// The arrays are parallel: PlayerName[i] belongs to Score[i]. Both have length Count.
        /// </summary>
        [Serializable]
        public struct HighScoreData
        {
            public string[] PlayerName;

            public int[] Score;

            public int Count;

            public int Level;

            public int Lives;

            public int myScore;

            // Constructor allocating the arrays and supplying default values.
            public HighScoreData(int count)
            {
                PlayerName = new string[count];
                Score = new int[count];
                Count = count;
                Level = 0;
                // A new table starts at level 0 with 3 lives and a zero score.
                Lives = 3;
                myScore = 0;
            }
        }
        #endregion
    }
}
