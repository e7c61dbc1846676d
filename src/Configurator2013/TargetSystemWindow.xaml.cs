/*
 * Provides a window for configuring a target system through myDevice. It lists targets in an
 * editable grid, turns each cell edit into a "!t..." command string and sends it with SendMessage,
 * and links signaling device IDs to a chosen target. Replies come in from outside through
 * IncomingTargetMessage, which adds scanned targets to galnolorTargetList, fills in their colors
 * from "RGB" replies and appends hit reports to a monitor box. GalnolorTarget and SignalingDevice
 * raise no change notifications, so every change made in code is followed by an explicit grid
 * refresh. Closing only hides the window unless closeMe is set, so the lists survive between
 * showings.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using IxmeRio;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;
using System.Windows.Input;
namespace Configurator2013
{
    public partial class TargetSystemWindow : System.Windows.Window
    {
        /// <summary>
        /// Channel for all outgoing commands; the parameterless constructor leaves it null, so only
        /// an instance built with a device can send.
        /// </summary>
        public GalnolorDevice myDevice;
        /// <summary>
        /// Rows of the target grid; a scan clears it and the scan replies refill it, and its count
        /// decides whether the ID column can be edited.
        /// </summary>
        public ObservableCollection<GalnolorTarget> galnolorTargetList = new ObservableCollection<GalnolorTarget>();
        /// <summary>
        /// Ten editable rows holding signaling device IDs to link; rows with an empty ID are
        /// skipped when linking.
        /// </summary>
        public ObservableCollection<SignalingDevice> signalingDeviceList = new ObservableCollection<SignalingDevice>();
        /// <summary>
        /// When true, incoming hit reports are appended to hitMonitorTextBox; the monitor checkbox
        /// sets it together with the matching device command.
        /// </summary>
        public bool monitorHits;
        /// <summary>
        /// Must be set to true before Close for the window to really close; otherwise
        /// TargetWindowClosing cancels the close and hides the window.
        /// </summary>
        public bool closeMe;
        /// <summary>
        /// When true, comeback edits are sent to target ID 0 instead of the selected row's ID.
        /// </summary>
        public bool applyComebackGlobally;
        /// <summary>
        /// When true, color edits are sent to target ID 0 instead of the selected row's ID.
        /// </summary>
        public bool applyRGBGlobally;

        #region Constructors
        public TargetSystemWindow()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Builds the grid columns in code and binds each one to a GalnolorTarget property. The
        /// header strings also act as keys that targetCellChanged and setIDReadOnly compare
        /// against, so a header changed here must be changed there too.
        /// </summary>
        public TargetSystemWindow(GalnolorDevice aDevice)
        {
            InitializeComponent();

            this.myDevice = aDevice;

            TargetDataGrid.AutoGenerateColumns = false;

            DataGridTextColumn targetIDColumn = new DataGridTextColumn();
            targetIDColumn.Binding = new System.Windows.Data.Binding("TargetID");
            targetIDColumn.Header = "Target ID";
            
            // Starts locked; setIDReadOnly unlocks it only while the list holds at most one
            // target.
            targetIDColumn.IsReadOnly = true;

            DataGridTextColumn targetRedColumn = new DataGridTextColumn();
            targetRedColumn.Binding = new System.Windows.Data.Binding("TargetRed");
            targetRedColumn.Header = "Target Red";

            DataGridTextColumn targetGreenColumn = new DataGridTextColumn();
            targetGreenColumn.Binding = new System.Windows.Data.Binding("TargetGreen");
            targetGreenColumn.Header = "Target Green";

            DataGridTextColumn targetBlueColumn = new DataGridTextColumn();
            targetBlueColumn.Binding = new System.Windows.Data.Binding("TargetBlue");
            targetBlueColumn.Header = "Target Blue";

            DataGridTextColumn targetCBTColumn = new DataGridTextColumn();
            targetCBTColumn.Binding = new System.Windows.Data.Binding("TargetCBT");
            targetCBTColumn.Header = "Comeback Time";

            DataGridTextColumn targetCBTFadeColumn = new DataGridTextColumn();
            targetCBTFadeColumn.Binding = new System.Windows.Data.Binding("TargetCBTFade");
            targetCBTFadeColumn.Header = "Comeback Fade Time (1/10s)";

            // isMissColumn is declared in the XAML, so it is already in Columns; only its header
            // and binding are set here.
            this.isMissColumn.Header = "Miss Target";
            this.isMissColumn.Binding = new System.Windows.Data.Binding("IsMissTarget");
            

            TargetDataGrid.Columns.Add(targetIDColumn);
            TargetDataGrid.Columns.Add(targetRedColumn);
            TargetDataGrid.Columns.Add(targetGreenColumn);
            TargetDataGrid.Columns.Add(targetBlueColumn);
            TargetDataGrid.Columns.Add(targetCBTColumn);
            TargetDataGrid.Columns.Add(targetCBTFadeColumn);
            // After the six code columns are added, this moves the XAML column to the last
            // position.
            isMissColumn.DisplayIndex = TargetDataGrid.Columns.Count - 1;

            TargetDataGrid.CanUserAddRows = false;
            TargetDataGrid.SelectionMode = DataGridSelectionMode.Single;

            // The grid is bound to the live collection, so Add and Clear show up at once, while
            // property changes on existing rows need Items.Refresh.
            TargetDataGrid.ItemsSource = galnolorTargetList;

            // The ten rows must exist before the signal grid is bound, because users cannot add
            // rows to it.
            createSignalingDeviceList();

            signalDeviceGrid.AutoGenerateColumns = false;
            signalDeviceGrid.CanUserAddRows = false;

            DataGridTextColumn signalDeviceIDColumn = new DataGridTextColumn();
            signalDeviceIDColumn.Binding = new System.Windows.Data.Binding("DeviceID");
            signalDeviceIDColumn.Header = "Signaling Device IDs to Link (0 = Remove All Devices)";
            signalDeviceGrid.Columns.Add(signalDeviceIDColumn);

            signalDeviceGrid.ItemsSource = signalingDeviceList;
            

        }
        #endregion
        #region Signaling Device Grid
        /// <summary>
        /// Resets the list to ten blank SignalingDevice rows, so one link action sends at most ten
        /// commands.
        /// </summary>
        public void createSignalingDeviceList()
        {

            signalingDeviceList.Clear();

            for (int i = 0; i < 10; i++)
            {
                SignalingDevice myDevice = new SignalingDevice();
                signalingDeviceList.Add(myDevice);

            }

        }
        #endregion
        /// <summary>
        /// Handles one device reply, with targetOrRGB choosing the parser. The message must contain
        /// a '#', because only the text after the first '#' is split on ':'. For "Target" replies
        /// the fields are order, ID and a miss flag; for "RGB" replies they are order and a
        /// comma-separated color triple.
        /// </summary>
        public void IncomingTargetMessage(string incomingMessage, string targetOrRGB)
        {
            string[] incomingMessages = incomingMessage.Split('#');
             string[] splits = incomingMessages[1].Split(':');

            Console.WriteLine("Raw incoming target message: " + incomingMessage);

            if (targetOrRGB == "Target")
            {
                //"Target hit" is the only incoming message that does not begin with a number
                if (incomingMessage.StartsWith("Target hit"))
                { //splits[0] contains the target
                    //splits[1] contains the signaling device ID
                    string message = "Target " + splits[0] + " hit by signaling device " + splits[1] + "\n";
                    Console.WriteLine(message);
                    if (monitorHits)
                    {
                        hitMonitorTextBox.Text += message;
                        // The guard keeps ScrollToLine from getting a negative index when
                        // LineCount is not positive; scrolling to the last line keeps the newest
                        // hit in view.
                        if (hitMonitorTextBox.LineCount > 0)
                        {
                            hitMonitorTextBox.ScrollToLine(hitMonitorTextBox.LineCount - 1);
                        }
                    }
                }
                else
                {
                    //splits[0] = the target Order ID
                    int targetOrder = Convert.ToInt32(splits[0]);

                    //splits[1] = the id of the target at that location
                    string targetID = splits[1];

                    //splits[2] = is it a miss target
                    string targetMiss = splits[2];

                    // Example: a reply whose part after '#' is "3:17:1" gives order 3, ID "17" and
                    // flag "1". If no row has ID "17", a row with order "3" and all values "0" is
                    // added and "!tgc17#" is sent to ask for its colors.
                    bool found = false;

                    //see if target ID is already in grid
                    foreach (GalnolorTarget myTarget in galnolorTargetList)
                    {
                        // A known ID is not added again; instead its color, comeback and miss
                        // values are blanked, so no stale values show until new ones arrive.
                        if (myTarget.TargetID == targetID)
                        {
                            found = true;


                            //update myTarget's ID and CBT values
                            myTarget.TargetID = targetID;
                            myTarget.TargetCBT = "";

                            //reset its color since it wont be able to run the change colors function
                            myTarget.TargetRed = "";
                            myTarget.TargetGreen = "";
                            myTarget.TargetBlue = "";
                            myTarget.TargetCBT = "";
                            myTarget.TargetCBTFade = "";
                            myTarget.IsMissTarget = false;
                        }
                    }

                    //not found, meaning its a new one, so add it to our list
                    //and ask for its colors.
                    if (!found)
                    {

                        // A third field of "0", after trimming, means no row is added; any other
                        // value adds one.
                        if (targetMiss.Trim() != "0")
                        {
                            Console.WriteLine("Adding serial " + targetMiss);

                            GalnolorTarget newTarget = new GalnolorTarget(splits[0], targetID);
                            galnolorTargetList.Add(newTarget);

                            //ask for current color values
                            string message = "!tgc" + newTarget.TargetID + "#";
                            Console.WriteLine(message);
                            myDevice.SendMessage(message);
                            int sleepTime = 300;
                            // Blocks the UI thread for 300 ms after each color request, so
                            // consecutive scan replies send their requests at least that far
                            // apart.
                            System.Threading.Thread.Sleep(sleepTime);
                        }
                    }
                }
            }
            else if (targetOrRGB == "RGB")
            {
                //RGB message from the eeprom
                //parse targetOrder vs targetID that it belongs to

                string[] intensityValue = splits[1].Split(',');

                // Example: a part after '#' of "3:255, 0,128" sets Red "255", Green "0" and Blue
                // "128" on every row whose TargetOrder is 3. Orders are compared as integers, so
                // "03" also matches, and a non-numeric order throws FormatException. The triple
                // needs at least three values.
                foreach (GalnolorTarget myTarget in galnolorTargetList)
                {
                    if (Convert.ToInt32(myTarget.TargetOrder) == Convert.ToInt32(splits[0]))
                    {
                        myTarget.TargetRed = intensityValue[0].Trim();
                        myTarget.TargetGreen = intensityValue[1].Trim();
                        myTarget.TargetBlue = intensityValue[2].Trim();
                    }
                }

            }

            // GalnolorTarget raises no change notifications, so the grid only shows updated values
            // after an explicit refresh.
            TargetDataGrid.Items.Refresh();

            // With more than one target the ID column is locked; with zero or one it stays
            // editable, which is the only case where an ID edit, sent as "!tsi1:" plus the new ID,
            // can happen.
            if (galnolorTargetList.Count > 1)
            {
                setIDReadOnly(true);
            }
            else
            {
                setIDReadOnly(false);
            }
        }

        /// <summary>
        /// Empties the grid and asks the device to report its targets; each reply comes back
        /// through IncomingTargetMessage and adds one row.
        /// </summary>
        private void ScanTargetsClicked(object sender, RoutedEventArgs e)
        {
            galnolorTargetList.Clear();
            myDevice.SendMessage("!trt#");

        }

        /// <summary>
        /// Runs when a cell edit ends, before the new value reaches the bound property, so the
        /// edited value is read from the editor's TextBox and the other values come from the
        /// selected row. Example: editing Red to 200 on target "17" with Green "10" and Blue "5"
        /// sends "!trg17:200,10,5#", or "!trg0:200,10,5#" when applyRGBGlobally is set.
        /// </summary>
        private void targetCellChanged(object sender, DataGridCellEditEndingEventArgs e)
        {

            GalnolorTarget selectedTargetRow = (GalnolorTarget)TargetDataGrid.SelectedItem;

            // Null for the miss checkbox column, whose editor is not a TextBox; only the text
            // columns read it.
            TextBox t = e.EditingElement as TextBox;


            string message = "";

            string aWhat = e.Column.Header.ToString();

            switch (aWhat)
            {
                case "Target ID":
                    message = "!tsi1:" + t.Text + "#";
                    break;
                case "Target Red":
                    if(!applyRGBGlobally)
                        message = "!trg" + selectedTargetRow.TargetID + ":" + t.Text + "," + selectedTargetRow.TargetGreen + "," + selectedTargetRow.TargetBlue + "#";
                    else
                        message = "!trg0" + ":" + t.Text + "," + selectedTargetRow.TargetGreen + "," + selectedTargetRow.TargetBlue + "#";
                    break;
                case "Target Green":
                    if (!applyRGBGlobally)
                        message = "!trg" + selectedTargetRow.TargetID + ":" + selectedTargetRow.TargetRed + "," + t.Text + "," + selectedTargetRow.TargetBlue + "#";
                    else
                         message = "!trg" + "0" + ":" + selectedTargetRow.TargetRed + "," + t.Text + "," + selectedTargetRow.TargetBlue + "#";
                    break;
                case "Target Blue":
                    if (!applyRGBGlobally)
                        message = "!trg" + selectedTargetRow.TargetID + ":" + selectedTargetRow.TargetRed + "," + selectedTargetRow.TargetGreen + "," + t.Text + "#";
                    else
                        message = "!trg" + "0" + ":" + selectedTargetRow.TargetRed + "," + selectedTargetRow.TargetGreen + "," + t.Text + "#";
                    break;
                // Comeback commands always carry both times separated by '<': setting the time to
                // 5 with fade "2" on target "17" sends "!tcb17:5<2#".
                case "Comeback Time":
                    if (!applyComebackGlobally)
                        message = "!tcb" + selectedTargetRow.TargetID + ":" + t.Text + "<" + selectedTargetRow.TargetCBTFade + "#";
                    else
                        message = "!tcb" + "0" + ":" + t.Text + "<" + selectedTargetRow.TargetCBTFade + "#";
                    break;
                case "Comeback Fade Time (1/10s)":
                    if (!applyComebackGlobally)
                        message = "!tcb" + selectedTargetRow.TargetID + ":" + selectedTargetRow.TargetCBT + "<" + t.Text + "#";
                    else
                        message = "!tcb" + "0" + ":" + selectedTargetRow.TargetCBT + "<" + t.Text + "#";
                    break;
                // IsMissTarget still holds the value from before the edit, so the command sends
                // the opposite state: an unchecked row sends ":1#".
                case "Miss Target":
                    if (!selectedTargetRow.IsMissTarget)
                    {
                        message = "!tms" + selectedTargetRow.TargetID + ":1#";
                    }
                    else
                    {
                        message = "!tms" + selectedTargetRow.TargetID + ":0#";
                    }
                    Console.WriteLine(message);
                    myDevice.SendMessage(message);
                    break;
                default:
                    break;

            }
            Console.WriteLine(message);
            myDevice.SendMessage(message);
        }


        #region Numeric Text
        private void batchNumberTextPreview(object sender, TextCompositionEventArgs e)
        {
            CheckIsNumeric(e);
        }

        /// <summary>
        /// Marks the input as handled, so the box ignores it, when the composed text does not parse
        /// as an int; digits pass, while letters and a lone sign are dropped.
        /// </summary>
        private void CheckIsNumeric(TextCompositionEventArgs e)
        {
            int result;
            if (!int.TryParse(e.Text, out result))
                e.Handled = true; 
        }
        /// <summary>
        /// Space is blocked by key because in a WPF TextBox it does not reach the text-composition
        /// check.
        /// </summary>
        private void BatchTagKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = (e.Key == Key.Space);
        }

        private void batchNumberKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = (e.Key == Key.Space);
        }
        #endregion

        #region MiscFunctions
        /// <summary>
        /// Finds the column by header text rather than by reference, so it depends on the "Target
        /// ID" header set in the constructor.
        /// </summary>
        private void setIDReadOnly(bool isReadOnly)
        {
            foreach (var column in TargetDataGrid.Columns)
            {
                if (column.Header.ToString() == "Target ID")
                {
                    column.IsReadOnly = isReadOnly;
                }
            }
        }

        /// <summary>
        /// Requests colors for every listed target in turn, and IncomingTargetMessage applies the
        /// "RGB" replies. The 300 ms sleep runs on the UI thread, so with ten targets the window
        /// does not respond for about three seconds.
        /// </summary>
        private void loadColorsClicked(object sender, RoutedEventArgs e)
        {

            foreach (GalnolorTarget myGalnolorTarget in galnolorTargetList)
            {
                string message = "!tgc" + myGalnolorTarget.TargetID + "#";
                Console.WriteLine(message);
                myDevice.SendMessage(message);
                int sleepTime = 300;
                System.Threading.Thread.Sleep(sleepTime);
            }

        }

        /// <summary>
        /// Tells the device to start reporting hits and lets IncomingTargetMessage show them.
        /// </summary>
        private void monitorHitsChecked(object sender, RoutedEventArgs e)
        {
            myDevice.SendMessage("!thc1#");
            monitorHits = true;

        }

        /// <summary>
        /// Stops hit reports and clears the log, so the next monitoring session starts empty.
        /// </summary>
        private void monitorHitsUnchecked(object sender, RoutedEventArgs e)
        {
            myDevice.SendMessage("!thc0#");
            monitorHits = false;
            hitMonitorTextBox.Text = "";
        }



        /// <summary>
        /// Sends one "!taw" command for each row with a non-empty ID. Example: target 4 with IDs
        /// "12" and "30" gives "!taw4:12#" and then "!taw4:30#", 300 ms apart. The target box text
        /// is sent as typed, even when it is empty.
        /// </summary>
        private void linkDevicesClicked(object sender, RoutedEventArgs e)
        {
            string targetToLink = targetLinkIDTextBox.Text;

            foreach (SignalingDevice aDevice in signalingDeviceList)
            {

                if (aDevice.DeviceID != "")
                {
                    string message = "!taw" + targetToLink + ":" + aDevice.DeviceID + "#";
                    Console.WriteLine("Linking wand with command: " + message);

                    myDevice.SendMessage(message);

                    int sleepTime = 300;
                    System.Threading.Thread.Sleep(sleepTime);
                }
            }

        }
        #endregion
        #region Numeric Boxes
        private void TargetToLinkPreviewText(object sender, TextCompositionEventArgs e)
        {
            CheckIsNumeric(e);
        }

        private void SignalDeviceIDPreviewText(object sender, TextCompositionEventArgs e)
        {
            CheckIsNumeric(e);
        }

        private void TargetGridPreviewText(object sender, TextCompositionEventArgs e)
        {
            CheckIsNumeric(e);
        }
        #endregion
         #region Close Function
        /// <summary>
        /// Hiding instead of closing keeps this instance, its target list and its signaling rows
        /// for the next Show.
        /// </summary>
        private void TargetWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!closeMe)
            {
                e.Cancel = true;
                this.Hide();
            }

        }
        #endregion
        #region Buttons
        /// <summary>
        /// Blanks every ID row; the refresh is needed because SignalingDevice raises no change
        /// notifications.
        /// </summary>
        private void signalingDevicesClearClicked(object sender, RoutedEventArgs e)
        {
            foreach (SignalingDevice myDevice in signalingDeviceList)
            {
                myDevice.DeviceID = "";
            }
            signalDeviceGrid.Items.Refresh();
        }

        /// <summary>
        /// The two global flags only change which ID edits are sent to; other targets' grid rows
        /// are not updated.
        /// </summary>
        private void applyComebackGloballyChecked(object sender, RoutedEventArgs e)
        {
            applyComebackGlobally = true;
        }

        private void applyComebackGloballyUnChecked(object sender, RoutedEventArgs e)
        {
            applyComebackGlobally = false;
        }

        private void applyRGBGloballyChecked(object sender, RoutedEventArgs e)
        {
            applyRGBGlobally = true;
        }

        private void applyRGBGloballyUnChecked(object sender, RoutedEventArgs e)
        {
            applyRGBGlobally = false;
        }
        #endregion
    }
    /// <summary>
    /// Plain row model for the target grid. All values are strings as exchanged with the device,
    /// and the setters raise no notifications, so callers must refresh the grid themselves.
    /// </summary>
    public class GalnolorTarget
    {

        string targetOrder;
        string targetID;
        string targetRed;
        string targetGreen;
        string targetBlue;
        string targetCBT;
        string targetCBTFade;
        bool isMissTarget;
        bool isMissTargetCheck;

        public GalnolorTarget()
        {
            targetOrder = "";
            targetID = "";
            targetRed = "";
            targetGreen = "";
            targetBlue = "";
            targetCBT = "";
            targetCBTFade = "";
            isMissTarget = false;
            isMissTargetCheck = false;

        }
        /// <summary>
        /// Used for scan results; values stay "0" until a color reply fills them in.
        /// </summary>
        public GalnolorTarget(string aTargetOrder, string aTargetID)
        {
            targetOrder = aTargetOrder;
            targetID = aTargetID;
            targetRed = "0";
            targetGreen = "0";
            targetBlue = "0";
            targetCBT = "0";
            targetCBTFade = "0";
            isMissTarget = false;
            isMissTargetCheck = false;

        }

        public GalnolorTarget(string aTargetOrder, string aTargetID, string aTargetRed, string aTargetGreen, string aTargetBlue, string aTargetCBT, string aTargetCBTFade, bool aMissTarget)
        {
            targetOrder = aTargetOrder;
            targetID = aTargetID;
            targetRed = aTargetRed;
            targetGreen = aTargetGreen;
            targetBlue = aTargetBlue;
            targetCBT = aTargetCBT;
            targetCBTFade = aTargetCBTFade;
            isMissTarget = aMissTarget;

        }
        #region Accessors

        public String TargetOrder
        {
            get
            {
                return targetOrder;
            }
            set
            {
                targetOrder = value;
            }

        }
        public String TargetID
        {
            get
            {
                return targetID;
            }
            set
            {
                targetID = value;
            }

        }
        public String TargetRed
        {
            get
            {
                return targetRed;
            }
            set
            {
                targetRed = value;
            }

        }

        public String TargetGreen
        {
            get
            {
                return targetGreen;
            }
            set
            {
                targetGreen = value;
            }

        }

        public String TargetBlue
        {
            get
            {
                return targetBlue;
            }
            set
            {
                targetBlue = value;
            }

        }
        public String TargetCBT
        {
            get
            {
                return targetCBT;
            }
            set
            {
                targetCBT = value;
            }

        }
        public String TargetCBTFade
        {
            get
            {
                return targetCBTFade;
            }
            set
            {
                targetCBTFade = value;
            }

        }
        public bool IsMissTarget
        {
            get
            {
                return isMissTarget;
            }
            set
            {
                isMissTarget = value;
            }

        }
        public bool IsMissTargetCheck
        {
            get
            {
                return isMissTargetCheck;
            }
            set
            {
                isMissTargetCheck = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Row model for the signaling device grid; an empty DeviceID marks an unused row that
    /// linkDevicesClicked skips.
    /// </summary>
    public class SignalingDevice
    {

        string deviceID;

        public SignalingDevice()
        {
            deviceID = "";
        }

        #region accessors
        public String DeviceID
        {
            get
            {
                return deviceID;
            }
            set
            {
                deviceID = value;
            }

        }
        #endregion
    }
}
