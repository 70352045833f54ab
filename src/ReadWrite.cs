/*
 * Turns model text into symbols for the parser while echoing the text, minus any suppressed
 * stretches, to the output writer sw through the pending line lineWr. getSymbol pulls characters
 * through getChar, which calls getLine whenever the current line is used up; getLine either reads
 * the stream or replays lines captured in linesCopy. All of this shares static state: line, chPos
 * (always one past currChar), lineWr, ignoredChars and the writing, copying and linesFromCopy
 * flags. InitReading must run before the first getSymbol.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace DedAn
{
internal static partial class ReadWrite
{
 public static StreamReader sr;
 public static bool rdOk;

 /// <summary>
 /// The blank currChar and chPos 1 on an empty line make the first getSymbol skip that blank, so
 /// getChar finds the line used up and loads the first real line.
 /// </summary>
 public static void InitReading(StreamReader lsr)
 {
  sr=lsr;
  writing=true;
  line="";
  lineNr=0;
  currChar=' ';
  chPos=1;
  inIterator=false;
  rdOk=true;
  linesFromCopy=false;
  copyLineNo=0;
  copying=false;
  linesCopy=null;
  copyEnd=false;//for end of model when copylines empty
  saveLine="";
  symbolsAfterStart=0;
  symbolsInLine=0;
 }//InitReading

 /// <summary>
 /// Loads the next line and first hands the previous lineWr to linesCopy or sw; lineNr&gt;0 keeps
 /// anything from being emitted before the first line is read.
 /// </summary>
 private static void getLine(Model_S model_S)
 {
   // At end of input the line becomes "*", which getChar and getSymbol then see as the current
   // character.
   if(!linesFromCopy && sr.EndOfStream || linesFromCopy && copyLineNo>=linesCopy.Count)//end of input. stop
   {line="*";currChar=line[0];
    if(writing && lineNr>0){lineNr++;sw.WriteLine(lineWr);}
    if(linesFromCopy){copyLineNo++;copyEnd=true;}
   }
   else
   {//more lines
    if(sw!=null && lineNr>0 && writing)
    {
     // While capturing, the finished line goes to the copy list instead of the output.
     if(copying)
     {if(linesCopy!=null)
       linesCopy.Add(lineWr);
     }
     else
      sw.WriteLine(lineWr);
     lineWr="";
     ignoredChars=0;
     startIgnoring=0;
     spacesBefore=0;
    }
    if(linesFromCopy)
    {//start of copied line
     // Setting copyEnd here keeps getChar from looping even if more lines are appended later.
     if(copyLineNo>=linesCopy.Count)//normally impossible
     {copyLineNo++;copyEnd=true;//to get end no matter what is later added to linesCopy
     }
     else
     {line=linesCopy[copyLineNo];
      copyLineNo++;
	  if(writing)
       lineWr=line;
	  // chPos 0 lets the following getChar return line[0] and advance to 1.
	  chPos=0;
	  lastSymbolStart=0;
      ignoredChars=0;
      startIgnoring=0;
      spacesBefore=0;
      if(line=="")
       currChar=' ';
      else
       currChar=line[chPos];
     }
    }
    else
    {
	 line=sr.ReadLine();
	 if(writing)
      lineWr=line;
	 lineNr++;
	 chPos=0;
	 lastSymbolStart=0;
     ignoredChars=0;
     startIgnoring=0;
     spacesBefore=0;
	 if(line=="")
     {chPos=1;
      currChar=' ';
     }
     else if(line.Length>=7 && line.Substring(0,7)=="#DEFINE")
	 {//handle all #DEFINE lines
	  // Consumes consecutive #DEFINE lines. Each line that splits on spaces into exactly three
	  // parts with a valid name and a number is stored, so "#DEFINE N 5" adds N=5. Other lines are
	  // skipped without an error. lineWr is overwritten on each pass, so these lines are never
	  // echoed, although lineNr still counts them.
	  while(line.Length>=7 && line.Substring(0,7)=="#DEFINE")
	  {string[] bb=line.Split(' ');
	   if(bb.Length==3 && Model_S.Name_Ok(bb[1]) && Model_S.isNumber(bb[2]))
	   {Model_S.DefString ds=new Model_S.DefString(bb[1],Int32.Parse(bb[2]));
	    model_S.defStrings.Add(ds);
	   }
	   if(sr.EndOfStream)
	   {line="*";currChar=line[0];return;}
	   line=sr.ReadLine();
	   if(writing)
	    lineWr=line;
	   lineNr++;
	   chPos=0;
       if(line=="")
       {chPos=1;
        currChar=' ';
       }
	  }
	 }
	 else
      currChar=line[chPos];
    }
   }
   symbolsInLine=0;
 }//getLine

private static void flushLine()
{
 if(copying)
  linesCopy.Add(lineWr);
 else
  sw.WriteLine(lineWr);
 lineWr="";
}

/// <summary>
/// Suspends echoing and cuts lineWr at the first occurrence of c; for "a { b" and '{' this leaves
/// "a ". If c is absent, startIgnoring becomes -1 and lineWr is kept whole.
/// </summary>
private static void stopWriting(char c)
{
 if(!writing) return;
 writing=false;
 if(linesFromCopy)
  stopFromLine=copyLineNo;
 else
  stopFromLine=lineNr;
 int i=lineWr.IndexOf(c);
 startIgnoring=i;
 if(i>=0)
  lineWr=lineWr.Substring(0,i);
}

/// <summary>
/// pos is an index into line; subtracting ignoredChars maps it into lineWr, which may already lack
/// that many leading characters. With ignoredChars 4 and pos 10, six characters are kept.
/// </summary>
private static void stopWriting(int pos)
{
 if(!writing) return;
 writing=false;
 if(linesFromCopy)
  stopFromLine=copyLineNo;
 else
  stopFromLine=lineNr;
 startIgnoring=pos;
 if(pos>=0)
  lineWr=lineWr.Substring(0,pos-ignoredChars);
}

/// <summary>
/// Resumes echoing by inserting s. On the line where writing stopped, the kept prefix is followed
/// by s and the rest of line from pos. The skipped span minus s is added to ignoredChars, so for
/// startIgnoring 3, pos 10 and s "xy" it grows by 5. Otherwise prefix plus s is flushed as its own
/// line and lineWr restarts at pos.
/// </summary>
private static void startWriting(string s,int pos)
{
 if(inIterator) return;
 writing=true;
 if(linesFromCopy && copyLineNo==stopFromLine || !linesFromCopy && lineNr==stopFromLine)
 {
  lineWr=lineWr+s+line.Substring(pos);
  ignoredChars+=pos-startIgnoring-s.Length;
 }
 else
 {
  lineWr+=s;
  flushLine();
  lineWr="";
  if(line=="" || line=="*")
   lineWr="";
  else
   lineWr=line.Substring(pos);
  ignoredChars=pos;
  startIgnoring=0;
 }
 symbolsAfterStart=0;
}

/// <summary>
/// Starts a new capture list. If output is pending, the line is cut to begin at ind and the first
/// symbol after it is read. That read happens before copying is set, so a line it finishes still
/// goes to sw.
/// </summary>
private static void CopyActionStart(Model_S model_S,int ind)
{
 linesCopy=new List<string>();
 if(lineWr!="")//remove everything up to 'copy('
 {
  line=line.Substring(ind);
  ignoredChars=0;
  startIgnoring=0;
  lineWr=line;
  chPos=1;
  if(line=="")
   currChar=' ';
  else
   currChar=line[0];
  getSymbol(model_S);//first symbol after start
 }
 copying=true;
}

private static void CopyActionStop(int ind)
{
 if(!copying) return;
 if(linesCopy==null) return;
 // When the stop point lies inside the current line, the part before ind is captured and the
 // remainder is kept in saveLine for switchToNormalInput.
 if(ind>=lastSymbolStart)//stop inside line
 {linesCopy.Add(line.Substring(0,ind));
  saveLine=line.Substring(ind);
 }
 if (linesCopy.Count>0 && linesCopy[linesCopy.Count-1]=="")
  linesCopy.RemoveAt(linesCopy.Count-1);
 copying=false;
}

private static void AppendCommaToCopy()
{
}//AppendCommaToCopy

/// <summary>
/// Switches input to replay the captured lines. An empty list yields a blank at once and sets
/// copyEnd, so the next getChar returns '*' without touching the stream.
/// </summary>
private static void StartFromCopy()
{
 if(linesCopy.Count==0)
 {
  line="";
  chPos=0;
  lastSymbolStart=0;
  currChar=' ';
  chPos++;
  linesFromCopy=true;
  copyLineNo=0;
  copyEnd=true;
 }
 else
 {
  linesFromCopy=true;
  copyLineNo=0;
  copyEnd=false;

  line=linesCopy[copyLineNo];
  copyLineNo++;
  if(writing)
   lineWr=line;

  chPos=0;
  lastSymbolStart=0;

  if(line=="")
   currChar=' ';
  else
   currChar=line[chPos];
  
  // Keeps chPos one past currChar, as getChar does.
  chPos++;
  
  ignoredChars=0;
 }
}//StartFromCopy

/// <summary>
/// Returns to stream input, continuing from saveLine. The blank currChar makes the next getSymbol
/// skip it, and chPos 0 lets getChar read saveLine[0].
/// </summary>
private static void switchToNormalInput()
{
 if(!linesFromCopy) return;
 linesFromCopy=false;
 linesCopy=null;

 line=saveLine;
 lineWr=saveLine;
 currChar=' ';
 chPos=0;
 ignoredChars=0;
}

private static void ppError(int nr)
{if(copying)//stop capturing to copy array to prevent endless loop
  CopyActionStop(lastSymbolStart);//printing will go to top-level
 // Writing is forced on so that later lines are echoed again after the error report.
 writing=true;
 sw.WriteLine(lineWr);
 sw.WriteLine(nr.ToString());
}

private static void getChar(Model_S model_S)
{
 // Loops because several empty lines may follow in a row. When no input is left, currChar becomes
 // '*' and chPos is unchanged.
 while(chPos>=line.Length && (!linesFromCopy && !sr.EndOfStream || linesFromCopy && !copyEnd))
  getLine(model_S);
 if(chPos<line.Length)
 {
  currChar=line[chPos];
  chPos++;
 }
 else
  currChar='*';
}//getChar

private static void skipLine(Model_S model_S)
{
 // Setting currChar to a blank makes the next getSymbol skip it and move on to the following line.
 while(chPos<line.Length)
  getChar(model_S);
 currChar=' ';
}//skipLine

 public static void getSymbol(Model_S model_S)
 {
  symbol=new Symbol();
  spacesBefore=0;
  // Skips blanks and tabs. A single '/' comments out the rest of its line.
  while(currChar==' ' || currChar=='/' || currChar=='\t')
  {spacesBefore++;
   if(currChar!='/')
    getChar(model_S);
   if(currChar=='/') 
   {while(chPos<line.Length)
     getChar(model_S);
    currChar=' ';
   }
  }
  // Records the position of the symbol's first character, which is used by CopyActionStop.
  lastSymbolStart=chPos-1;//because chPos is already 1 into the next word

  if(currChar>='A' && currChar<='Z' || currChar>='a' && currChar<='z')
  {symbol.kind=SymbolType.STident;
   symbol.text=""+currChar;
   int prevChPos=chPos;
   getChar(model_S);
   // The chPos>prevChPos test ends an identifier at a line break, because a new line resets chPos
   // to 1. '_' counts only when idUnderscore is set.
   while(chPos<=line.Length && chPos>prevChPos && (currChar>='A' && currChar<='Z' || currChar>='a' && currChar<='z' 
     || currChar>='0' && currChar<='9' || idUnderscore && currChar=='_'))
   {symbol.text+=currChar;
    prevChPos=chPos;
    getChar(model_S);
   }
   if(symbol.text=="system")
    symbol.kind=SymbolType.STsystem;
   else if(symbol.text=="server")
    symbol.kind=SymbolType.STserver;
   else if(symbol.text=="agent")
    symbol.kind=SymbolType.STagent;
   else if(symbol.text=="servers")
    symbol.kind=SymbolType.STservers;
   else if(symbol.text=="agents")
    symbol.kind=SymbolType.STagents;
   else if(symbol.text=="states")
    symbol.kind=SymbolType.STstates;
   else if(symbol.text=="services")
    symbol.kind=SymbolType.STservices;
   else if(symbol.text=="actions")
    symbol.kind=SymbolType.STactions;
   else if(symbol.text=="init")
    symbol.kind=SymbolType.STinit;
   else if(symbol.text=="clk")
    symbol.kind=SymbolType.STclk;
   else if(symbol.text=="bounds")
    symbol.kind=SymbolType.STbounds;
   else if(symbol.text=="channels")
    symbol.kind=SymbolType.STchannels;
   else if(symbol.text=="parameters")
    symbol.kind=SymbolType.STparams;
   else //check if defined ident
   {Model_S.DefString ds=model_S.getDefString(symbol.text);
    if(ds!=null)
    {symbol.kind=SymbolType.STnumber;
     symbol.text=""+ds.value;
     symbol.value=ds.value;
    }
   }
  }//identifier or word symbol
  else if(currChar>='0' && currChar<='9')
  {symbol.kind=SymbolType.STnumber;
   symbol.text=""+currChar;
   int prevChPos=chPos;
   getChar(model_S);
   while(chPos<=line.Length && chPos>prevChPos && currChar>='0' && currChar<='9')
   {symbol.text+=currChar;
    prevChPos=chPos;
    getChar(model_S);
   }
   // Int32.Parse throws for digit runs above int.MaxValue.
   symbol.value=Int32.Parse(symbol.text);
  }//number
  else if(currChar=='{')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STbraceOpen;
   getChar(model_S);
  }//{
  else if(currChar=='}')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STbraceClose;
   getChar(model_S);
  }//}
  else if(currChar=='(')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STparOpen;
   getChar(model_S);
  }//(
  else if(currChar==')')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STparClose;
   getChar(model_S);
  }//)
  else if(currChar=='<')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STangleOpen;
   getChar(model_S);
  }//<
  else if(currChar=='>')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STangleClose;
   getChar(model_S);
  }//>
  else if(currChar=='[')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STbrackOpen;
   getChar(model_S);
  }//[
  else if(currChar==']')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STbrackClose;
   getChar(model_S);
  }//]
  else if(currChar=='.')//one point or two
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STpoint;
   getChar(model_S);
   // chPos!=1 stops a '.' at the end of one line from joining a '.' that starts the next line into
   // "..".
   if(chPos<=line.Length && chPos!=1 && currChar=='.')
   {symbol.text+=currChar;
    symbol.kind=SymbolType.STrange;
    getChar(model_S);
   }
  }
  else if(currChar==';')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STsemicolon;
   getChar(model_S);
  }
  else if(currChar==':')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STcolon;
   getChar(model_S);
  }
  else if(currChar=='-')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STminus;
   getChar(model_S);
  }
  else if(currChar=='+')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STplus;
   getChar(model_S);
  }
  else if(currChar=='=')//one or two
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STequals;
   getChar(model_S);
   if(chPos<=line.Length && chPos!=1 && currChar=='=')
   {symbol.text+=currChar;
    symbol.kind=SymbolType.STcompare;
    getChar(model_S);
   }
  }
  else if(currChar==',')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STcomma;
   getChar(model_S);
  }
  else if(currChar=='!')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STsend;
   getChar(model_S);
  }
  else if(currChar=='?')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STrec;
   getChar(model_S);
  }
  else if(currChar=='|')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STbar;
   getChar(model_S);
  }
  else if(currChar=='&')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STamp;
   getChar(model_S);
  }
  else if(currChar=='#')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.SThash;
   getChar(model_S);
  }
  else if(currChar=='%')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STpercent;
   getChar(model_S);
  }
  else if(currChar=='$')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STdollar;
   getChar(model_S);
  }
  else if(currChar=='@')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STat;
   getChar(model_S);
  }
  else if(currChar=='\"')
  {symbol.kind=SymbolType.STtext;
   symbol.text="";
   getChar(model_S);
   while(chPos<=line.Length && chPos!=1 && currChar!='\"')
   {symbol.text+=currChar;
    getChar(model_S);
   }
   if(currChar=='\"' && chPos<=line.Length)
    getChar(model_S); //skip the second thingy
  }//text
  else if(currChar=='_')
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STundersc;
   getChar(model_S);
  }
  else//error
  {symbol.text=""+currChar;
   symbol.kind=SymbolType.STerror;
  }
  lastSymbolStop=chPos-1;
  symbolsInLine++;
 }//getSymbol

 /// <summary>
 /// Drains and closes the reader and reports lineNr. Numbers below 100 or past the table get empty
 /// text. In command-line mode it prints and exits with code 97; otherwise it shows a message box
 /// and returns.
 /// </summary>
 public static void DispError(int nr)
 {
  int err=lineNr;
  string txt=nr>=100 && nr-100<errTxt.Length ? errTxt[nr-100] : "";
  while(!sr.EndOfStream)
   sr.ReadLine();
  sr.Close();
  if(Model_S.comLine)
  {Console.Write("Syntax or other error in line "+err+" !\n"+nr+". "+txt);
   Environment.Exit(97);
  }
  System.Windows.Forms.MessageBox.Show(nr+". "+txt,"Syntax or other error in line "+err+" !",
   System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
 }//DispError

 /// <summary>
 /// Message text is semErrTxt[nr-400]; command-line mode exits with code 98.
 /// </summary>
 private static void DispSemError(int nr,string obj)
 {
  while(!sr.EndOfStream)
   sr.ReadLine();
  sr.Close();
  if(Model_S.comLine)
  {Console.Write("Semantic error !\n"+"object "+obj+"\n\n"+nr+". "+semErrTxt[nr-400]);
   Environment.Exit(98);
  }
  System.Windows.Forms.MessageBox.Show("object "+obj+"\n\n"+nr+". "+semErrTxt[nr-400],"Semantic error !",
   System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
 }//DispSemError

 /// <summary>
 /// Expects an identifier as the model name, followed by an optional semicolon; a missing name
 /// clears rdOk and reports error 100.
 /// </summary>
 static void ReadHeader(Model_S model_S)
 {//model head: model name
  if(symbol.kind!=SymbolType.STident)
  {rdOk=false;
   DispError(100);//'name expected'
  }
  else
  {model_S.modelName=symbol.text;
   getSymbol(model_S);
   if(symbol.kind==SymbolType.STsemicolon)
    getSymbol(model_S);
  }
 }//ReadHeader
}
}
