/*
 * Saves and loads three data files (player values, item ownership, settings), each with a primary
 * copy and a mirrored backup copy. Start must run first, because it builds every path. Every write
 * to the primary file is followed by a write to the backup. Every read tries the primary file
 * first and falls back to the backup if the primary is missing, empty or fails to parse. A
 * successful primary read rewrites the backup. Player and item values are stored as
 * digit-substituted text built by inputStr and decoded by outputStr, using a random key written
 * into the same file.
 */
using System;
using UnityEngine;
using System.IO;

[Serializable]
public class fileIO : MonoBehaviour
{
	/// <summary>
	/// gameMgr is used here only for its debugTm on-screen log and its firstPlay flag. ud is the
	/// source of everything written and the target of everything read.
	/// </summary>
	public gameManager gameMgr;
	public userData ud;

	public string pathPlayerData; //플레이어 데이터 파일
	public string pathItemData; //아이템 데이터 파일
	public string pathSettingData; //환경설정 파일

	/// <summary>
	/// Backup paths are filled in by Start as bakDirPath plus the same file names as the primary
	/// files.
	/// </summary>
	public string pathPlayerDataBak; //내부 백업경로
	public string pathItemDataBak;
	public string pathSettingDataBak;

	private int itemCount = 20;

	/// <summary>
	/// These flags stop a second write of the same file from starting while one is in progress.
	/// Each is cleared in a finally block, so an exception during writing does not leave it stuck.
	/// </summary>
	public bool writingPlayerFile = false;
	public bool writingItemFile = false;
	public bool writingSettingFile = false;

	/// <summary>
	/// The position of each character is the decimal digit it stands for. intToApb and apbToInt
	/// rely on the ten characters being distinct.
	/// </summary>
	private string apKey = "ABCDEFGHIJ";
	private string internalDataPath; //내부경로
	private string bakDirPath = "/mnt/sdcard/banacatBak"; //내부 SD카드 경로

	/// <summary>
	/// Writes the version line, the key, a timestamp, then score, coin and selectCat encoded with
	/// that key. Calling with bak=false writes the primary file and then the backup.
	/// </summary>
	public virtual void writePlayerFile(bool bak) //key, score, coin, selectCat
	{
		if(!writingPlayerFile)
		{
			writingPlayerFile = true;
			try
			{
				string path = null;
				if(!bak) path = pathPlayerData; else path = pathPlayerDataBak;
			
				FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs);
			
				// 0 : 파일버전.

				int key = Mathf.RoundToInt(1 + UnityEngine.Random.value * 50);
				// key comes from RoundToInt(1 + Random.value*50), so it lies between 1 and 51 and
				// is never 0. outputStr divides by it.
				sw.WriteLine("1");
				sw.WriteLine(key.ToString());
				Debug.Log("(key:" + key.ToString() + ")");
			
				// 1 : 시간.
				sw.WriteLine(DateTime.Now.ToString("yyyyMMddHHmmss"));
			
				// 2~4 : 값.
				sw.WriteLine(inputStr(ud.score, key));
				sw.WriteLine(inputStr(ud.coin, key));
				sw.WriteLine(inputStr(ud.selectCat, key));
			
				// Closing the writer flushes its buffered lines into the stream. The writer must
				// be closed before the stream.
				sw.Close();
				fs.Close();
				gameMgr.debugTm.text += "\n" + path + "\n경로에 저장 성공.(key:" + key.ToString() + ")";
			}
			finally
			{
				writingPlayerFile = false;
			}
		}
		// The recursive call writes the backup file. With bak=true this line does nothing more, so
		// the recursion stops after one level.
		if(!bak) writePlayerFile(true);
	}
	
	public virtual void writeItemFile(bool bak) //각 아이템
	{
		if(!writingItemFile)
		{
			writingItemFile = true;
			try
			{
				string path = null;
				if(!bak) path = pathItemData; else path = pathItemDataBak;
			
				FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs);
			
				// 0 : 파일버전.
			
				int key = Mathf.RoundToInt(1 + UnityEngine.Random.value * 50);
				sw.WriteLine("1");
				sw.WriteLine(key.ToString());
				Debug.Log("(key:" + key.ToString() + ")");
			
				// 1 : 시간.
				sw.WriteLine(DateTime.Now.ToString("yyyyMMddHHmmss"));
			
				// 2~ : 값.
				int i;
				// An owned item is stored as (i+1)*8 and an unowned one as 0. For example, item
				// index 2 owned is stored as inputStr(24, key). There is one line per entry of
				// ud.item.
				for(i=0 ; i < ud.item.Length ; i++)
					if(ud.item[i]) sw.WriteLine(inputStr((i+1)*8, key)); 
					else sw.WriteLine(inputStr(0, key));
			
				sw.Close();
				fs.Close();
				gameMgr.debugTm.text += "\n" + path + "\n경로에 저장 성공.";
			}
			finally
			{
				writingItemFile = false;
			}
		}
		if(!bak) writeItemFile(true);
	}
	
	public virtual void writeSettingFile(bool bak) //lang, sound, bgm
	{
		if(!writingSettingFile)
		{
			writingSettingFile = true;
			try
			{
				string path = null;
				if(!bak) path = pathSettingData; else path = pathSettingDataBak;
			
				FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write);
				StreamWriter sw = new StreamWriter(fs);
				// Settings are stored as plain integers, one per line, with no key or encoding.
				sw.WriteLine(ud.lang.ToString());
				sw.WriteLine(ud.sound.ToString());
				sw.WriteLine(ud.bgm.ToString());
				sw.Close();
				fs.Close();
				gameMgr.debugTm.text += "\n" + path + "\n경로에 저장 성공.";
			}
			finally
			{
				writingSettingFile = false;
			}
		}
		if(!bak) writeSettingFile(true);
	}
	
	/// <summary>
	/// Decodes the player file in the same line order that writePlayerFile uses. On a missing,
	/// empty or unparsable primary file it retries with bak=true. Only a missing backup marks
	/// firstPlay.
	/// </summary>
	public virtual void readPlayerFile(bool bak) //key, score, coin, selectCat
	{
		string path = null;
		if(!bak) path = pathPlayerData; else path = pathPlayerDataBak;
		
		if(File.Exists(path))
		{
			gameMgr.debugTm.text += "\n" + path + "\n이 있음.";
			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader sr = new StreamReader(fs);
			
			//파일 확인
			if(sr.EndOfStream)
			{
				// A file that exists but has no content is treated as broken, the same way as a
				// parse failure.
				sr.Close();
				fs.Close();
				if(!bak)
				{
					gameMgr.debugTm.text += "\n파일깨짐. 백업파일 불러오기 시도.";
					readPlayerFile(true);
				}
			}
			else
			{
				//읽기
				fileFormatPlayer ff = new fileFormatPlayer();
				try
				{
					// A short file makes ReadLine return null, and the parse or Substring on null
					// throws. The catch below treats that as a broken file.
					ff.ver = int.Parse(sr.ReadLine());
					ff.key = int.Parse(sr.ReadLine());
					ff.time = sr.ReadLine();
					ff.scoreS = sr.ReadLine();
					ff.score = outputStr(ff.scoreS, ff.key);
					ff.coinS = sr.ReadLine();
					ff.coin = outputStr(ff.coinS, ff.key);
					ff.selectCatS = sr.ReadLine();
					ff.selectCat = outputStr(ff.selectCatS, ff.key);
				}
				catch(Exception)
				{
					sr.Close();
					fs.Close();
					if(!bak)
					{
						gameMgr.debugTm.text += "\n파일깨짐. 백업파일 불러오기 시도.";
						readPlayerFile(true);
					}
					return;
				}

				gameMgr.debugTm.text += "\n버전 : " + ff.ver.ToString();
				gameMgr.debugTm.text += "  키값 : " + ff.key.ToString();
				gameMgr.debugTm.text += "  저장시간 : " + ff.time;
				gameMgr.debugTm.text += "\n점수 : " + ff.score.ToString() + " ( " + ff.scoreS + " )";
				gameMgr.debugTm.text += "\n코인 : " + ff.coin.ToString() + " ( " + ff.coinS + " )";
				gameMgr.debugTm.text += "\n선택냥 : " + ff.selectCat.ToString() + " ( " + ff.selectCatS + " )";
				
				sr.Close();
				fs.Close();
				
				//불러온 정보 값 링크
				ud.score = ff.score;
				ud.coin = ff.coin;
				// prevCoin is kept equal to coin so that the next coin animation starts from the
				// loaded value.
				ud.prevCoin = ud.coin; //다음 점수 획득 시 애니메이션 싱크를 위해
				ud.selectCat = ff.selectCat;

				// After a good primary read, the backup is rewritten so both copies match.
				if(!bak) writePlayerFile(true);
			}
		}
		else
		{
			gameMgr.debugTm.text += "\n" + path + "\n이 없음. 첫 플레이.";
			// When the primary file is missing the backup is tried. firstPlay is set only when the
			// backup is missing too.
			if(!bak) readPlayerFile(true); else gameMgr.firstPlay = true;
		}
	}
	
	public virtual void readItemFile(bool bak) //각 아이템
	{
		string path = null;
		if(!bak) path = pathItemData; else path = pathItemDataBak;
		
		if(File.Exists(path))
		{
			gameMgr.debugTm.text += "\n" + path + "\n이 있음.";
			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader sr = new StreamReader(fs);
			
			//파일 확인
			if(sr.EndOfStream)
			{
				sr.Close();
				fs.Close();
				if(!bak)
				{
					gameMgr.debugTm.text += "\n파일깨짐. 백업파일 불러오기 시도.";
					readItemFile(true);
				}
			}
			else
			{
				//읽기
				fileFormatItem ff = new fileFormatItem();
				try
				{
					ff.ver = int.Parse(sr.ReadLine());
					ff.key = int.Parse(sr.ReadLine());
					ff.time = sr.ReadLine();
					// The arrays are sized from ud.item, so the item count in the game decides how
					// many lines are read, not the file itself.
					ff.itemS = new string[ud.item.Length];
					ff.item = new int[ud.item.Length];
				
					gameMgr.debugTm.text += "\n버전 : " + ff.ver.ToString();
					gameMgr.debugTm.text += "  키값 : " + ff.key.ToString();
					gameMgr.debugTm.text += "  저장시간 : " + ff.time;
				
					for(int i = 0 ; i < ud.item.Length ; i++)
					{
						// If the file has fewer item lines than ud.item, the remaining items keep
						// their current values.
						if(!sr.EndOfStream)
						{
							ff.itemS[i] = sr.ReadLine();
							ff.item[i] = outputStr(ff.itemS[i], ff.key);
							// An item counts as owned only if it decodes to exactly (i+1)*8. For
							// example, index 0 must decode to 8. A decode of 0, or -1 from a
							// failed length check, clears it.
							if(ff.item[i] == (i + 1) * 8) ud.item[i] = true; else ud.item[i] = false;
						}
					}
				}
				catch(Exception)
				{
					sr.Close();
					fs.Close();
					if(!bak)
					{
						gameMgr.debugTm.text += "\n파일깨짐. 백업파일 불러오기 시도.";
						readItemFile(true);
					}
					return;
				}
				sr.Close();
				fs.Close();
				if(!bak) writeItemFile(true);
			}
		}
		else
		{
			gameMgr.debugTm.text += "\n" + path + "\n이 없음. 첫 플레이.";
			// Unlike the player file, a missing item file does not set firstPlay.
			if(!bak) readItemFile(true);
		}
	}
	
	public virtual void readSettingFile(bool bak) //lang, sound, bgm
	{
		string path = null;
		if(!bak) path = pathSettingData; else path = pathSettingDataBak;
		
		if(File.Exists(path))
		{
			gameMgr.debugTm.text += "\n" + path + "\n이 있음.";
			FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
			StreamReader sr = new StreamReader(fs);
			
			//파일 확인
			if(sr.EndOfStream)
			{
				sr.Close();
				fs.Close();
				if(!bak)
				{
					gameMgr.debugTm.text += "\n파일깨짐. 백업파일 불러오기 시도.";
					readSettingFile(true);
				}
			}
			else
			{
				//읽기
				try
				{
					// Values are taken as parsed, with no range check. They are applied to ud
					// before the apply messages are sent.
					ud.lang = int.Parse(sr.ReadLine()); //언어
					ud.sound = int.Parse(sr.ReadLine()); //음량
					ud.bgm = int.Parse(sr.ReadLine()); //음량
				}
				catch(Exception)
				{
					sr.Close();
					fs.Close();
					if(!bak)
					{
						gameMgr.debugTm.text += "\n파일깨짐. 백업파일 불러오기 시도.";
						readSettingFile(true);
					}
					return;
				}
				// SendMessage goes to the components on this same GameObject. Unity's default
				// options log an error if no component there has a method with that name.
				gameObject.SendMessage("setLang", ud.lang);
				gameObject.SendMessage("setSoundVol", ud.sound);
				gameObject.SendMessage("setBgmVol", ud.bgm);
				
				sr.Close();
				fs.Close();
				if(!bak) writeSettingFile(true);
			}
		}
		else
		{
			gameMgr.debugTm.text += "\n" + path + "\n이 없음.";
			if(!bak) readSettingFile(true);
		}
	}

	/// <summary>
	/// Replaces each decimal digit d with the character at index d of apKey. For example, 305 gives
	/// the characters at indexes 3, 0 and 5. A negative number would make int.Parse fail on the '-'
	/// sign.
	/// </summary>
	public virtual string intToApb(int v) //apb키 변환. [int -> string]
	{
		string str = v.ToString();
		string newStr = null;
		for(int i=0 ; i < str.Length ; i++)
			newStr += apKey.Substring(int.Parse(str.Substring(i, 1)), 1);

		return newStr;
	}
	
	/// <summary>
	/// Reverses intToApb by turning each character back into its index. An empty string leaves
	/// newStr null, so int.Parse throws.
	/// </summary>
	public virtual int apbToInt(string str) //apb키 변환. [string -> int]
	{
		string newStr = null;
		for(int i=0 ; i < str.Length ; i++)
			newStr += apKey.IndexOf(str.Substring(i, 1)).ToString();
			
		return int.Parse(newStr);
	}

	/// <summary>
	/// Returns the last two digits of key*8+10. For example, key 5 gives "50" and returns 50, and
	/// key 12 gives "106" and returns 6.
	/// </summary>
	public virtual int getKeyV(int key) //key값 계산
	{
		string keyStr = (key * 8 + 10).ToString();
		int rtnV = int.Parse(keyStr.Substring(keyStr.Length - 2, 2));
		Debug.Log(rtnV);
		return rtnV;
	}

	/// <summary>
	/// Adds 1 to v, then encodes v*key followed by one character for the digit count of v. For
	/// example, v=4 and key=10 becomes 5, then 50, and the result is the characters for 5, 0 and 1.
	/// A value of 9 or more digits after the +1 would encode its length as two characters.
	/// </summary>
	public virtual string inputStr(int v, int key) //인풋 변환
	{
		v++;
		return intToApb(v * key) + intToApb(v.ToString().Length);
	}

	/// <summary>
	/// Takes the last character as the expected digit count and the rest as v*key, then divides by
	/// key and subtracts 1. For example, the code for 5, 0, 1 with key 10 gives 50/10=5; its length
	/// is 1, which matches, so it returns 4. A length mismatch returns -1.
	/// </summary>
	public virtual int outputStr(string s, int key) //아웃풋 변환
	{
		int apbV = apbToInt(s.Substring(0, s.Length-1));
	    int vL = apbToInt(s.Substring(s.Length-1, 1));
	    int decV = apbV / key;
	    return (decV.ToString().Length != vL)? -1 : decV - 1;
	}

    
    /// <summary>
    /// Chooses the primary data directory and the backup directory, makes sure the backup directory
    /// exists, then builds all six file paths. On a device, an existing player file in a fixed
    /// internal folder takes priority over persistentDataPath.
    /// </summary>
    public virtual void Start()
    {
    	//경로 결정 (빌드버전 / 에디터버전)
    	if(!Application.isEditor)
    	{
    		if(File.Exists("/data/data/com.SolbeVel.TheLastBanacat/files/playerData.dat")) internalDataPath = "/data/data/com.SolbeVel.TheLastBanacat/files";
    		else internalDataPath = Application.persistentDataPath;
    		pathPlayerData = internalDataPath + "/playerData.dat";
    		pathItemData = internalDataPath + "/itemData.dat";
    		pathSettingData = internalDataPath + "/settingData.dat";
    		
    		DirectoryInfo di = new DirectoryInfo("/mnt/sdcard");
    		// When the external storage folder is not there, backups go into a subfolder of
    		// persistentDataPath instead.
    		if(!di.Exists) bakDirPath = Application.persistentDataPath + "/banacatBak";
    	}
    	else
    	{
    		pathPlayerData = Application.persistentDataPath + "/playerData.dat";
    		pathItemData = Application.persistentDataPath + "/itemData.dat";
    		pathSettingData = Application.persistentDataPath + "/settingData.dat";
    		bakDirPath = "c:/banacat";
    	}
    	
		DirectoryInfo di2 = new DirectoryInfo(bakDirPath);
		// The backup directory is created here, because the write methods open files with
		// FileMode.Create and do not create folders.
		if(!di2.Exists) di2.Create();
		
		pathPlayerDataBak = bakDirPath + "/playerData.dat";
		pathItemDataBak = bakDirPath + "/itemData.dat";
		pathSettingDataBak = bakDirPath + "/settingData.dat";
    }

    public virtual void Update()
    {
        
    }

	/// <summary>
	/// Looks up gameManager and userData on the same GameObject. Both references must be set before
	/// any read or write, because every method dereferences them.
	/// </summary>
	public virtual void Main()
	{
		gameMgr = (gameManager) gameObject.GetComponent("gameManager");
		ud = (userData) gameObject.GetComponent("userData");
	}
}
