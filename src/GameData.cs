/*
 * Describes one record posted to the server: either a single answered question (TYPE.GAME) or a
 * finished training or match summary. Each constructor fills only the fields of its type, so the
 * others keep their defaults (0, null or DateTime.MinValue). GameDataManager keeps these objects
 * listed until a reply removes them.
 */
using UnityEngine;
using System;
using LitJson;
using System.Text;

[System.Serializable]
public class GameData{
	public enum TYPE
	{
		GAME,
		TRAINING_RESULT,
		MATCH_RESULT
	}

	/// <summary>
	/// Decides which constructor's fields are meaningful and which branch GetLog prints.
	/// </summary>
	public TYPE type;
    public DateTime groupID;
	public string gameType;
	public int picktime;
	public int result;
	public DateTime regDate;
	public int iq;
	public int ps;
	public int pm;
	public int pj;
	public int po;
	public int pc;
    /// <summary>
    /// Question count of the session; only the two summary constructors set it.
    /// </summary>
    public int dataCount;

	/// <summary>
	/// MatchSeq and MatchGroupNO are set only by the MATCH_RESULT constructor.
	/// </summary>
	public int MatchSeq;
	public string MatchGroupNO;

    //TRAINING
    public GameData(TYPE type, DateTime groupID, string gameType, int picktime, int iq, int result, DateTime regDate)
	{
		this.type = type;
		this.groupID = groupID;
		this.gameType = gameType;
		this.picktime = picktime;
		this.iq = iq;
		this.result = result;
		this.regDate	= regDate;
	}

    //TRAINING RESULT
	public GameData(TYPE type, DateTime groupID, int iq, int ps, int pm, int pj, int po, int pc, int dataCount, DateTime regDate)
	{
		this.type = type;
		this.groupID = groupID;
		this.iq = iq;
		this.ps = ps;
		this.pm = pm;
		this.pj = pj;
		this.po = po;
		this.pc = pc;
        //게임 데이타 개수  문항수
		this.dataCount = dataCount;
		this.regDate = regDate;
	}
    //MATCH RESULT
    public GameData(TYPE type, DateTime groupID, int iq, int ps, int pm, int pj, int po, int pc, int dataCount, DateTime regDate,int MatchSeq,string MatchGroupNO)
    {
        this.type = type;
        this.groupID = groupID;
        this.iq = iq;
        this.ps = ps;
        this.pm = pm;
        this.pj = pj;
        this.po = po;
        this.pc = pc;
        //게임 데이타 개수  문항수
        this.dataCount = dataCount;
        this.regDate = regDate;
        this.MatchSeq = MatchSeq;
        this.MatchGroupNO = MatchGroupNO;
    }
    /// <summary>
    /// Builds a multi-line dump of the fields that matter for its type; every non-GAME type shares
    /// the summary layout, which leaves out MatchSeq and MatchGroupNO. Returns empty when logging
    /// is off.
    /// </summary>
    internal string GetLog()
    {
        if (!GD.IsShowLog())
            return string.Empty;
        var builder = new StringBuilder();

        if(type == TYPE.GAME)
        {
            builder.Append("type : ");
            builder.Append(type);
            builder.Append("\n");
            builder.Append("groupID : ");
            builder.Append(groupID);
            builder.Append("\n");
            builder.Append("gameType : ");
            builder.Append(gameType);
            builder.Append("\n");
            builder.Append("picktime : ");
            builder.Append(picktime);
            builder.Append("\n");
            builder.Append("iq : ");
            builder.Append(iq);
            builder.Append("\n");
            builder.Append("result : ");
            builder.Append(result);
            builder.Append("\n");
            builder.Append("regDate : ");
            builder.Append(regDate);
            builder.Append("\n");
        }else
        {
            builder.Append("type : ");
            builder.Append(type);
            builder.Append("\n");
            builder.Append("groupID : ");
            builder.Append(groupID);
            builder.Append("\n");
            builder.Append("iq : ");
            builder.Append(iq);
            builder.Append("\n");
            builder.Append("ps : ");
            builder.Append(ps);
            builder.Append("\n");
            builder.Append("pm : ");
            builder.Append(pm);
            builder.Append("\n");
            builder.Append("pj : ");
            builder.Append(pj);
            builder.Append("\n");
            builder.Append("po : ");
            builder.Append(po);
            builder.Append("\n");
            builder.Append("pc : ");
            builder.Append(pc);
            builder.Append("\n");
            builder.Append("dataCount : ");
            builder.Append(dataCount);
            builder.Append("\n");
            builder.Append("regDate : ");
            builder.Append(regDate);
            builder.Append("\n");
        }
        return builder.ToString();
    }

}
