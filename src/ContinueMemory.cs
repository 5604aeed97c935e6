/*
 * Keeps the continue point: the chamber number, the run time in milliseconds and the damage count.
 * They are held in static fields and persisted as a 32-byte file under the persistent data path.
 * SaveMemory accepts only listed chamber names, snapshots the counters and writes a 16-byte body
 * followed by its MD5 hash, passed through xorcrypt. LoadingBytes reads the file, and
 * checkAndStoreBytes reverses the XOR and verifies the hash before filling the fields. The static
 * Busy flag marks a read or write in progress so that other scripts can wait on it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public class ContinueMemory : MonoBehaviour {


    /// <summary>
    /// Chamber names that may be saved. The digits after "Chamber" become the stored number, so
    /// this list decides which chambers can be continue points.
    /// </summary>
    private readonly string[] whiteList = {"Chamber02","Chamber03","Chamber04","Chamber05","Chamber06",
	                                       "Chamber07","Chamber08","Chamber09","Chamber10","Chamber11",
	                                       "Chamber12","Chamber13","Chamber14","Chamber15","Chamber16",
	                                       "Chamber17","Chamber18","Chamber19","Chamber20","Chamber21",
	                                       "Chamber22","Chamber23","Chamber24","Chamber25","Chamber26",
	                                       "Chamber27","Chamber28","Chamber29","Chamber30","Chamber31",
	                                       "Chamber32","Chamber33","Chamber34","Chamber35","Chamber36",
	                                       "Chamber37","Chamber38","Chamber39","Chamber40","Chamber41",
	                                       "Chamber42","Chamber43","Chamber44","Chamber45","Chamber46",
	                                       "Chamber47","Chamber48","Chamber49","Chamber50"};

	/// <summary>
	/// Names saved under a fixed chamber number rather than one parsed from the name.
	/// </summary>
	private readonly string[] specialList = {"Que"};

    private const string saveFileName = "LastChamberMemory.dat";

    private static int chamberNumber = 0;
    public static int ChamberNumber { get { return chamberNumber; } }

    private static ulong countTime = 0;
    public static ulong CountTime { get { return countTime; } }
    
	private static uint damageCount = 0;
	public static uint DamageCount { get { return damageCount; } }

    /// <summary>
    /// Must be 32 bytes, one per record byte, because xorcrypt indexes it in step with the data.
    /// </summary>
    private static readonly byte[] XORKEY = new byte[32]{
        0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,
        0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00
    };

	/// <summary>
	/// Zero-filled 32-byte record. ClearMemory writes it when overwrite is set, and LoadingBytes
	/// clones it as a placeholder before reading.
	/// </summary>
	private static readonly byte[] ZERODATA = new byte[32];

    void Start()
    {
        errorMessage = String.Empty;
    }
    
    void Update()
    {
        
    }

	private static bool busy = false;
	public static bool Busy { get { return busy; }}

    IEnumerator SaveMemory(string nextChamber)
    {
		if(-1 < Array.IndexOf(whiteList,nextChamber))
        {
            Debug.Log("White:" + nextChamber);
            // Substring(7) skips "Chamber"; for example, "Chamber07" parses to 7.
            chamberNumber = Int32.Parse(nextChamber.Substring(7));
        }
		else if(-1 < Array.IndexOf(specialList,nextChamber))
        {
			Debug.Log("Special:" + nextChamber);
			chamberNumber = 11;
        }
		else
        {
			// Any unlisted name leaves the fields and the file untouched.
			Debug.Log("Black:" + nextChamber);
			busy = false;
			yield break;
        }

	    busy = true;

	    // The snapshot is taken before the wait, so the delay does not add to the saved time.
	    countTime = CounterPanel.CountTime;
		damageCount = CubeMan.DamageCount;

		yield return new WaitForSeconds(1.0f);

        // Record layout: bytes 0-3 hold the chamber number, 4-11 the time and 12-15 the damage, in
        // BitConverter's platform byte order.
        byte[] saveDataBody = new byte[16];

        Array.Copy(BitConverter.GetBytes(chamberNumber), saveDataBody, 4);
        Array.Copy(BitConverter.GetBytes(countTime), 0, saveDataBody, 4, 8);
		Array.Copy(BitConverter.GetBytes(damageCount), 0, saveDataBody, 12, 4);

		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		// The body's hash fills bytes 16-31, so a load can detect altered or corrupt data.
		byte[] md5HashBytes = md5.ComputeHash(saveDataBody);

        byte[] saveDataAllBytes = new byte[32];

        Array.Copy(saveDataBody, saveDataAllBytes, 16);
        Array.Copy(md5HashBytes, 0, saveDataAllBytes, 16, 16);

        SavingBytes(xorcrypt(saveDataAllBytes));

		busy = false;

		printSaveStatus();

        yield return null;
    }

	IEnumerator ClearMemory(bool overwrite = false)
    {
		// The fields are reset first; with overwrite, the file is also replaced by the zero
		// record.
		ClearMemoryVariables();

		if(overwrite)
		{
			busy = true;
			SavingBytes(ZERODATA);
			busy = false;
		}
		
		printSaveStatus();

		yield return null;
    }

	private static string errorMessage;
	public static string ErrorMessage { get { return errorMessage;}}

    /// <summary>
    /// Failures are not rethrown; only the exception's type name is kept in ErrorMessage, and a
    /// successful write does not clear it.
    /// </summary>
    public static void SavingBytes(byte[] bytes)
    {
        try{
            File.WriteAllBytes(getSaveDataPath(), bytes);
        }
        catch (ArgumentNullException){
			errorMessage = "ArgumentNullException";
        }
        catch (ArgumentException){
			errorMessage = "ArgumentException";
        }
        catch (PathTooLongException){
			errorMessage = "PathTooLongException";
        }
        catch (DirectoryNotFoundException){
			errorMessage = "DirectoryNotFoundException";
        }
        catch (IOException){
			errorMessage = "IOException";
        }
        catch (UnauthorizedAccessException){
			errorMessage = "UnauthorizedAccessException";
        }
        catch (NotSupportedException){
			errorMessage = "NotSupportedException";
        }
        catch (System.Security.SecurityException){
			errorMessage = "SecurityException";
        }        
    }

    public static void LoadingBytes()
    {
        // A missing file is only logged, and the fields keep what they held.
        if (!File.Exists(getSaveDataPath())){
            Debug.LogWarning("Save data not exists");
            return;
        }
  
		// Busy is cleared on each handled failure below and after the check completes.
		busy = true;
        
		byte[] loadDataBytes = (byte[]) ZERODATA.Clone();

        try{
            loadDataBytes = File.ReadAllBytes(getSaveDataPath());
        }
        catch (System.ArgumentNullException){
            Debug.LogWarning("ArgumentNullException");
			busy = false;
			return;
        }
        catch (System.ArgumentException){
            Debug.LogWarning("ArgumentException");
			busy = false;
			return;
        }
        catch (PathTooLongException){
            Debug.LogWarning("PathTooLongException");
			busy = false;
			return;
        }
        catch (DirectoryNotFoundException){
            Debug.LogWarning("DirectoryNotFoundException");
			busy = false;
			return;
        }
        catch (UnauthorizedAccessException){
            Debug.LogWarning("UnauthorizedAccessException");
			busy = false;
			return;
        }
        catch (FileNotFoundException){
            Debug.LogWarning("FileNotFoundException");
			busy = false;
			return;
        }
        catch (IOException){
            Debug.LogWarning("IOException");
			busy = false;
			return;
        }
        catch (NotSupportedException){
            Debug.LogWarning("NotSupportedException");
			busy = false;
			return;
        }
        catch (System.Security.SecurityException){
            Debug.LogWarning("SecurityException");
			busy = false;
			return;
        }

        checkAndStoreBytes(loadDataBytes);

		busy = false;
    }

    private static string getSaveDataPath()
    {
        return Application.persistentDataPath + "/" + saveFileName;
    }

    private static void checkAndStoreBytes(byte[] loadDataBytes)
    {
        // Any length other than 32 is rejected before decoding.
        if (!(loadDataBytes.Length == 32))
        {
            Debug.LogWarning("Data Length Unmatch!");
            loadDataBytes = (byte[]) ZERODATA.Clone();
            return;
        }

        // XOR is its own inverse, so the same key recovers exactly what SaveMemory hashed.
        loadDataBytes = xorcrypt(loadDataBytes);

        byte[] saveDataBody = new byte[16];
        Array.Copy(loadDataBytes, saveDataBody, 16);

        byte[] hash = new byte[16];
        Array.Copy(loadDataBytes, 16, hash, 0, 16);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        if (!compareBytes(hash, md5.ComputeHash(saveDataBody)))
        {
            Debug.LogWarning("MD5 Hash Unmatch!");
			// A hash mismatch zeroes the fields, so isAvailableMemory then reports no continue.
			ClearMemoryVariables();
            return;
        }
        
		// These offsets must match the layout written in SaveMemory.
		chamberNumber = BitConverter.ToInt32(loadDataBytes, 0);
        countTime = BitConverter.ToUInt64(loadDataBytes, 4);
		damageCount = BitConverter.ToUInt32(loadDataBytes, 12);
		
		printSaveStatus();
    }

    public static byte[] xorcrypt(byte[] originalBytes)
    {
        // Returns null for any other length; both callers pass only 32-byte arrays.
        if (originalBytes.Length == 32)
        {
            byte[] returnBytes = new byte[32];
            for (int i = 0; i < 32; i++)
            {
                returnBytes[i] = (byte) (originalBytes[i] ^ XORKEY[i]);
            }

            return returnBytes;
        }

        return null;
    }

    public static bool isAvailableMemory()
    {
        // Valid only for chambers 2 to 50 and a nonzero time no greater than CounterPanel.MAXTIME.
        // Cleared or never-loaded fields fail the first check.
        if (chamberNumber < 2 || 50 < chamberNumber)
        {
            Debug.Log("Invalid Chamber Number!");
            return false;
        }

        if (countTime == 0 || CounterPanel.MAXTIME < countTime)
        {
            Debug.Log("Invalid Count Time!");
            return false;
        }

        return true;
    }

    public static string getChamberName()
    {
        // For example, 7 gives "Chamber07".
        return "Chamber" + chamberNumber.ToString("D2");
    }

	public static void restoreTimeAndDamage()
	{
        // Lets a continued run resume the saved time and damage.
        CubeMan.DamageCount = DamageCount;
		CounterPanel.CountTime = CountTime;
		printSaveStatus();
	}

	private static void printSaveStatus()
	{
		Debug.Log("Saved Chamber" + ChamberNumber.ToString("D2") + ", Time:" + countTime + ", Damage:" + damageCount);
	}

    private static bool compareBytes(byte[] a, byte[] b)
    {
        // Compares byte by byte; differing lengths are never equal.
        if (a.Length != b.Length)
        {
            return false;
        }

        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                return false;
            }
        }

        return true;
    }

	private static void ClearMemoryVariables()
	{
	    chamberNumber = 0;
		countTime = 0;
		damageCount = 0;
	}

}
