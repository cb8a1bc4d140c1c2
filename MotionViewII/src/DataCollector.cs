/*
 * Logs player events into a list, each line stamped with the time of day, and selects the newest
 * line so the list scrolls to it. Players are numbered from 1, and every entry refreshes the
 * caption with the last part of the player's project folder, read at that moment.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DataCollectorInterface;

namespace DataCollector
{
    // A small window that records, as they happen, each clip the players open and each end reached.
    public class DataCollector : Form
    {
        DataCollectorToPlayer player;
        private ListBox events;

        public DataCollector(DataCollectorToPlayer player)
        {
            this.player = player;
            InitializeComponent();
        }

        void record(string entry)
        {
            Text = "Data Collector" + (string.IsNullOrEmpty(player.projectFolder) ? "" : " - " + Path.GetFileName(player.projectFolder));
            events.Items.Add(DateTime.Now.ToString("HH:mm:ss") + "  " + entry);
            events.SelectedIndex = events.Items.Count - 1;
        }

        public void dc_fileOpened(int playerIndex, string fileName, bool newlyRecorded)
        {
            record("Player " + (playerIndex + 1) + " opened " + Path.GetFileName(fileName) + (newlyRecorded ? " (new recording)" : ""));
        }

        public void dc_AtEndOfVideo(int playerIndex)
        {
            record("Player " + (playerIndex + 1) + " reached the end");
        }

        private void InitializeComponent()
        {
            this.events = new ListBox();
            this.SuspendLayout();
            this.events.Dock = DockStyle.Fill;
            this.events.IntegralHeight = false;
            this.events.Name = "events";
            this.ClientSize = new System.Drawing.Size(320, 200);
            this.Controls.Add(this.events);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "DataCollector";
            this.Text = "Data Collector";
            this.ResumeLayout(false);
        }
    }
}
