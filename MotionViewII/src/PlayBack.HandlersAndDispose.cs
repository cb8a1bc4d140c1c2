/*
 * Ribbon event handlers for the playback form: mutually exclusive record modes, a camera filter
 * that reloads the current thumbnail folder, and exports of the first player's file. A helper
 * fills a combo box from a CRLF-delimited string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MotionControl;
using System.Runtime;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DataCollector;
using ThumbList;

namespace MotionViewII
{
	public partial class PlayBack : C1.Win.C1Ribbon.C1RibbonForm, DataCollectorInterface.DataCollectorToPlayer
	{
		private void AutoRecord_CheckedChanged(object sender, EventArgs e)
		{
      // Checking auto record clears continuous record; unchecking leaves it alone.
      if (AutoRecord.Checked)
      {
        ContinuousRecord.Checked = false;
      }
		}

	 private void FilterThumbs_CheckedChanged(object sender, EventArgs e)
		{
      thumbMaker.showCam1Only = !FilterThumbs.Checked;
      // The folder is captured before the empty refresh so it can be reloaded under the new
      // filter.
      var save=thumbMaker.ActiveFolder;
			thumbMaker.refreshThumbs("");
      thumbMaker.refreshThumbs(save);
		}

    private void TrimAllFilesBtn_Click(object sender, EventArgs e)
    {
      trimAllFiles();
    }

    private void ExportMerged_Click(object sender, EventArgs e)
    {
      if (Ucontrols[0].currentVideoFile == "") return;

      PlayerControl.PlayControlFileInfoClass fi =  
        new PlayerControl.PlayControlFileInfoClass();
      fi.filename = Ucontrols[0].currentVideoFile;
      handleFileExports(Ucontrols[0],fi,exportOption.mergeAllVideos);
    }

    public void AssignListToComboBox(ComboBox Dest, string CRLFString, int Indx)
    {
      Dest.Items.Clear();
      var tf = CRLFDelimitedStringToIList(CRLFString);
      foreach (string tfs in tf)
      {
        Dest.Items.Add(tfs);
      }

      // An out-of-range index, e.g. 5 with three items, clears the selection instead of throwing.
      if (Indx >= 0 && Indx < Dest.Items.Count)
      {
        Dest.SelectedIndex = Indx;
      }
      else
      {
        Dest.SelectedIndex = -1;
      }
    }

    private IList<string> CRLFDelimitedStringToIList(string CRLFString)
    {
      IList<string> Result = new List<string>();

      if (!String.IsNullOrEmpty(CRLFString))
      {
        // A trailing CRLF adds an empty item: "a\r\nb\r\n" gives "a", "b", "".
        string[] tLines = System.Text.RegularExpressions.Regex.Split(CRLFString, "\r\n");
        foreach (string tLine in tLines)
        {
          Result.Add(tLine);
        }
      }

      return Result;
    }

		protected override void Dispose(bool disposing)
		{
			// The base form is disposed whether or not components exists.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
