/*
 * Shows a fixed-size dark dialog with three buttons. Each button records a play mode and closes
 * the dialog with OK, and the caller then reads Browser and ClassicDosbox. Both flags false means
 * DOSBox-X. Labels are translated only after every control has been added.
 */
using System.Drawing;
using System.Windows.Forms;

// Lets the player choose how to run the game.
sealed class PlayModeWindow:Form{
 public bool Browser{get;private set;}
 public bool ClassicDosbox{get;private set;}
 public PlayModeWindow(string language="en"){
  Text="Play Alien Legacy";ClientSize=new Size(750,208);FormBorderStyle=FormBorderStyle.FixedDialog;
  MaximizeBox=MinimizeBox=false;StartPosition=FormStartPosition.CenterParent;
  BackColor=Color.FromArgb(22,23,26);ForeColor=Color.FromArgb(236,233,225);Font=new Font("Segoe UI",10F);
  Controls.Add(new Label{Text="Where would you like to play?",Location=new Point(24,24),Size=new Size(700,28),Font=new Font("Segoe UI",13F,FontStyle.Bold)});
  AddChoice("DOSBox-X on this PC",false,false,new Point(24,72));
  AddChoice("DOSBox 0.74-3 on this PC",false,true,new Point(266,72));
  AddChoice("In your browser",true,false,new Point(508,72));
  Controls.Add(new Label{Text="All choices use your game, saves and selected fixes.",Location=new Point(24,145),Size=new Size(700,44),ForeColor=Color.FromArgb(174,175,178)});
  LauncherText.TranslateControls(this,language);
 }
 void AddChoice(string text,bool browser,bool classic,Point location){
  var button=new Button{Text=text,Location=location,Size=new Size(220,52),FlatStyle=FlatStyle.Flat,BackColor=Color.FromArgb(47,49,54),ForeColor=ForeColor};
  button.FlatAppearance.BorderSize=0;
  // Each button captures its own flag pair, so a click sets both properties together; closing the
  // window any other way leaves both flags false.
  button.Click+=delegate{Browser=browser;ClassicDosbox=classic;DialogResult=DialogResult.OK;Close();};
  Controls.Add(button);
  // Only the DOSBox-X choice (false, false) becomes AcceptButton, so pressing Enter picks it.
  if(!browser&&!classic)AcceptButton=button;
 }
}
