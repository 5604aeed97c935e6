/*
 * Fills a text mesh with a completion message, the run time and the credits. Once
 * transitionToTitle is enabled, releasing an extend or option button clears the save and loads the
 * title level.
 */
using System;
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {

    private TextMesh textMesh;

    public bool transitionToTitle = false;
	
    // Use this for initialization
	void Start () {
        textMesh = GetComponent<TextMesh>();

        textMesh.text = "Congratulations!\n";
        textMesh.text += "You did beat \"" + Application.loadedLevelName + "\".\n";
        textMesh.text += "TIME:" + CounterPanel.GetCountTimeString() + "\n\n";

        textMesh.text += "[TorqueL Staff]\n\n";
        textMesh.text += "<Direction, Development, Program, Etc>\ndevlead (Ren Hoshino)\n\n";
        textMesh.text += "<Music>\ntunemaker (Kenji Morita)\n\n";
        textMesh.text += "<Console Publishing Support>\n PUBLISHER (Sample Publishing Ltd.)\n\n";
        textMesh.text += "<Special Thanks>\nAiko Tanabe, Daichi Mori, Paul Grant, Owen Blake, Mika Blake,\n";
        textMesh.text += "Yuto Kawano, Sora Nishida, Haruto Ueno, Riku Mizuno, Kenta Aoki, Sho Fujita,\n";
        textMesh.text += "Yuma Kondo, Taiga Sakai, M+ FONTS PROJECT, Example Works Ltd.,\nand you.\n";
        textMesh.text += "Copyright 2013-2014 SampleStudio.example All Rights Reserved. / Music Copyright 2014 tunemaker [Kenji Morita]" +
		"\nWe deleted \".com\" behind the \"SampleStudio\" of a title screen for non-link"; 

	}
	
	// Update is called once per frame
	void Update () {

        if (transitionToTitle)
        {
            if (bInput.GetButtonUp("DownExtend") ||
                bInput.GetButtonUp("UpExtend") ||
                bInput.GetButtonUp("LeftExtend") ||
                bInput.GetButtonUp("RightExtend") ||
                bInput.GetButtonUp("Option"))
            {

			// Input is ignored while a save or load is running. The flag is cleared first so the
			// coroutine starts only once.
			if (!ContinueMemory.Busy)
			{
				transitionToTitle = false;
				StartCoroutine("ClearAndBackToTitle");
			}
            }
        }
	}
	
	IEnumerator ClearAndBackToTitle()
	{
	    if (!BootUp.DisableSave)
	    {
            textMesh.text = "\n\n\n\nSaving Initialized Data\n\nDon't Close Application";
            // Asks components on this object to run ClearMemory with overwrite. The wait of at
            // least a second, then until Busy clears, lets the zeroed file be written before the
            // scene changes.
            gameObject.SendMessage("ClearMemory", true);

            yield return new WaitForSeconds(1.0f);

            while (ContinueMemory.Busy)
            {
                yield return new WaitForEndOfFrame();
            }	        
	    }

		// Loads the scene at build index 1, whether or not saving was disabled.
		Application.LoadLevel(1);

	    yield return null;
	}
}
