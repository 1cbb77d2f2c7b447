/*
 * Parses per-unit stat and description text assets into CharacterInfo structs indexed by unit
 * number. Start calls InitUnitInfos, which fills each entry from the unitDatas and
 * unitDescriptionsData assets at the same index. Stat files hold "key = value" lines after a
 * header line. Description files hold the description on their second line and each skill's text
 * on the line after its "skill N" marker. The static accessors go through the instance set in
 * Awake.
 */
using UnityEngine;
using System.IO;
using System;

public class UnitDatabase : MonoBehaviour
{
    static UnitDatabase staticScript;
    CharacterInfo[] unitInfos;

    public TextAsset[] unitDatas;
    public TextAsset[] unitDescriptionsData;

    public static CharacterInfo[] UnitInfomation
    {
        get { return staticScript.unitInfos; }
    }

    #region Init

    void Awake()
    {
        staticScript = this;
    }

    void Start()
    {
        InitUnitInfos();
    }

    #endregion

    void Update()
    {

    }

    public static void InitUnitInfos()
    {
        // Entries 1 to 15 are filled and entry 0 keeps default values. Both asset arrays need at
        // least 16 elements.
        staticScript.unitInfos = new CharacterInfo[16];
        for (int i = 0; i < 15; i++)
        {
            staticScript.LoadInfoFromFile(i + 1);
            staticScript.LoadDescriptionFromFile(i + 1);
        }
    }	

    /// <summary>
    /// CharacterInfo is a struct: it is copied into a local, filled, then written back, and the
    /// write-back at the end is what stores the changes.
    /// </summary>
    private void LoadInfoFromFile(int robotNumber)
    {
        CharacterInfo info = unitInfos[robotNumber];
        info.characterNumber = robotNumber;
        StringReader re = new StringReader(unitDatas[robotNumber].text);
        // The first line is read and discarded as a header.
        string line = re.ReadLine();
        while ((line = re.ReadLine()) != null)
        {
            // The trimmed key before '=' picks the field, and keys not listed here are skipped.
            // Int32.Parse accepts the spaces around a value. Floats are parsed with the invariant
            // culture, so the decimal separator is a point on any device locale.
            string[] reads = line.Split(new char[] { '=' });
            reads[0] = reads[0].Trim();
            if (reads[0].Equals("Damage"))
            {
                info.damage = Int32.Parse(reads[1]);
                continue;
            }
            if (reads[0].Equals("DamageGain"))
            {
                info.damagePerLevel = float.Parse(reads[1], System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            if (reads[0].Equals("Speed"))
            {
                info.speed = float.Parse(reads[1], System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            if (reads[0].Equals("Range"))
            {
                info.range = Int32.Parse(reads[1]);
                continue;
            }
            if (reads[0].Equals("Rangetype"))
            {
                string ranStr = ((RANGETYPE)Int32.Parse(reads[1])).ToString();
                // The number is cast to RANGETYPE and only the first letter of its name is kept
                // upper case, so a member named XYZ becomes Xyz. A number with no matching member
                // gives its digits.
                ranStr = ranStr[0] + ranStr.Substring(1).ToLower();
                info.rangeType = ranStr;
                continue;
            }
            if (reads[0].Equals("MaxHealth"))
            {
                info.health = Int32.Parse(reads[1]);
                continue;
            }
            if (reads[0].Equals("HPGain"))
            {
                info.healthPerLevel = float.Parse(reads[1], System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            if (reads[0].Equals("Movement"))
            {
                info.movement = float.Parse(reads[1], System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            if (reads[0].Equals("Durability"))
            {
                info.durability = Int32.Parse(reads[1]);
                continue;
            }
        }
        re.Close();
        unitInfos[robotNumber] = info;
    }

    private void LoadDescriptionFromFile(int robotNumber)
    {
        CharacterInfo info = unitInfos[robotNumber];
        StringReader re = new StringReader(unitDescriptionsData[robotNumber].text);
        // The first line is skipped; the second is the unit description.
        string line = re.ReadLine();
        line = re.ReadLine();
        info.description = line;
        while ((line = re.ReadLine()) != null)
        {
            if (line.Contains("skill 1"))
            {
                line = re.ReadLine();
                // The line after a skill marker holds name, requirement and text separated by
                // colons. For example, Blast:10 energy:Hits all becomes a yellow Blast, then "-
                // Require: 10 energy", a newline and Hits all. With fewer than three parts the
                // skill text is left unchanged; parts after the third are dropped.
                string[] reads = line.Split(new char[] { ':' });
                if (reads.Length > 2)
                {
                    info.skill1Description = "<color=yellow>" + reads[0] + "</color>- Require: " + reads[1] + "\n" + reads[2];
                }
            }
            if (line.Contains("skill 2"))
            {
                line = re.ReadLine();
                string[] reads = line.Split(new char[] { ':' });
                if (reads.Length > 2)
                {
                    info.skill2Description = "<color=yellow>" + reads[0] + "</color>- Require: " + reads[1] + "\n" + reads[2];
                }
            }
            if (line.Contains("skill 3"))
            {
                line = re.ReadLine();
                string[] reads = line.Split(new char[] { ':' });
                if (reads.Length > 2)
                {
                    info.skill3Description = "<color=yellow>" + reads[0] + "</color>- Require: " + reads[1] + "\n" + reads[2];
                }
            }
        }
        re.Close();
        unitInfos[robotNumber] = info;

    }

    public static CharacterInfo GetCharacterDataByNumber(int robotNumber)
    {
        // CharacterInfo is a struct, so this returns a copy, and changes to it are not stored
        // back.
        return UnitInfomation[robotNumber];
    }
}
