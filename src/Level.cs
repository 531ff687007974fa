/*
 * Holds one level's settings: time limit, bonus flag, spawn positions for each kind of entity with
 * a matching count, numbers of random pickups, terrain name and water height. The constructor
 * fills defaults for a one-player level with no other entities. LoadLevelInformation builds a
 * Level from an XML file under Content\Levels in the title location. Only the constructor sizes
 * each spawn array from its count; a loaded file supplies both values separately.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using System.IO;

namespace Solrizo
{
    [Serializable]
    public class Level
    {
        public Level()
        {
            timeLimit = 5;

            isBonusLevel = false;

            numberOfPlayers = 1;
            // The array is sized from numberOfPlayers (1), so index 0 is its only slot. The spawn
            // height of -200 equals the default waterHeight.
            playerSpawns = new Vector3[numberOfPlayers];
            playerSpawns[0] = new Vector3(0, -200 ,0);

            numberOfHunters = 0;
            hunterSpawns = new Vector3[numberOfHunters];

            numberOfEnragingHunters = 0;
            enragingHunterSpawns = new Vector3[numberOfEnragingHunters];

            numberOfPorts = 0;
            portSpawns = new Vector4[numberOfPorts];

            numberOfNautilus = 0;
            nautilusSpawns = new Vector3[numberOfNautilus];

            numberOfMerchants = 0;
            merchantSpawns = new Vector3[numberOfMerchants];

            numberOfArmada = 0;
            armadaSpawns = new Vector3[numberOfArmada];
            armadaDifficulty = 0;

            numberOfPickups = 0;
            pickupSpawns = new Vector3[numberOfPickups];

            numberOfRarePickups = 0;
            rarePickupSpawns = new Vector3[numberOfRarePickups];

            numberOfParticleEffects = 0;
            particleEffectSpawns = new Vector3[numberOfParticleEffects];

            // These default to 3 and 1 even though the placed-pickup arrays above are empty.
            numberOfRandomPickups = 3;
            numberOfRandomRarePickups = 1;

            terrainName = "terrain";

            waterHeight = -200;
        }

        public string levelName;
        public string levelDescription;
        public int timeLimit;
        public bool isBonusLevel;

        public int numberOfPlayers;
        public Vector3 [] playerSpawns;

        public int numberOfPorts;
        public Vector4 [] portSpawns;

        public int numberOfHunters;
        public Vector3 [] hunterSpawns;

        public int numberOfEnragingHunters;
        public Vector3[] enragingHunterSpawns;

        public int numberOfMerchants;
        public Vector3 [] merchantSpawns;

        public int numberOfArmada;
        public Vector3 [] armadaSpawns;
        public int armadaDifficulty;

        public int numberOfNautilus;
        public Vector3 [] nautilusSpawns;

        public int numberOfPickups;
        public Vector3[] pickupSpawns;

        public int numberOfRarePickups;
        public Vector3[] rarePickupSpawns;

        public int numberOfParticleEffects;
        public Vector3[] particleEffectSpawns;

        public int numberOfRandomPickups;
        public int numberOfRandomRarePickups;

        public int waterHeight;

        public string terrainName;

        //Methods
        public static Level LoadLevelInformation(string filename)
        {
            // Load the level and ensure all the references are resolved.
            string path = Path.Combine(StorageContainer.TitleLocation, ("Content\\Levels\\" + filename).Replace('\\', Path.DirectorySeparatorChar));

            // FileMode.Open throws if the file does not exist. The using block disposes the stream
            // even when deserialization throws.
            using (Stream stream = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Level));
                // XmlSerializer runs the parameterless constructor first, so fields missing from
                // the XML keep the defaults above. Malformed XML throws InvalidOperationException.
                return (Level)serializer.Deserialize(stream);
            }
        }
    }
}
