/*
 * Maps rows of the inttel_video table to InttelVideo objects and writes them back. Each stored
 * property carries a SqlName attribute naming its column, and Update and Insert pass the whole
 * instance to SqlAtt to get the statement text. SelectList writes its own SELECT and reads the
 * columns by position into the private constructor. The public constructor creates an unsaved
 * record, and Insert then takes Id from the connection's last insert id. The alarm type is held as
 * a nullable enum, and a string property converts it to and from the enum's Description text for
 * the column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using VelvoVex.Data.DataClients.Interface;
using VelvoVex.Data.DataClients.MySqlConnector;

namespace VelvoVex.Core.DAO.Objects
{
	[SqlName("inttel_video")]
	public class InttelVideo
	{
		[SqlName("id", true)]
		public Int32 Id{ get; private set; }

		[SqlName("serial")]
		public String Serial{ get; private set; }

		[SqlName("comp_code")]
		public String CompCode{ get; private set; }

		[SqlName("veh_code")]
		public String VehCode{ get; private set; }

		[SqlName("veh_rtid")]
		public Int32? VehRtid{ get; private set; }

		[SqlName("mem_code")]
		public Int32? MemCode{ get; set; }

		[SqlName("account_id")]
		public Int32 AccountId{ get; private set; }

		[SqlName("state")]
		public String State{ get; set; }

		[SqlName("t_start")]
		public DateTime TStart{ get; private set; }

		[SqlName("t_stop")]
		public DateTime TStop{ get; private set; }

		[SqlName("frame_count")]
		public Int32? FrameCount{ get; private set; }

		[SqlName("frame_drops")]
		public Int32? FrameDrops{ get; private set; }

		[SqlName("image_depth")]
		public Int32? ImageDepth{ get; private set; }

		[SqlName("image_height")]
		public Int32? ImageHeight{ get; private set; }
		

		[SqlName("image_width")]
		public Int32? ImageWidth{ get; private set; }
		

		[SqlName("video_bitrate")]
		public Int32? VideoBitrate{ get; private set; }
		

		[SqlName("video_duration")]
		public Int32? VideoDuration{ get; private set; }
		

		[SqlName("video_pcount")]
		public Int32? VideoPcount{ get; private set; }
		

		[SqlName("video_timescale")]
		public Int32? VideoTimescale{ get; private set; }
		

		[SqlName("stored_on_device")]
		public Boolean? StoredOnDevice{ get; private set; }
		

		[SqlName("filename")]
		public String Filename{ get; set; }
		

		/// <summary>
		/// The string side of AlarmType. The getter returns the member's Description text, so
		/// EAlarmType.input1 gives "input1", and no value gives null. The setter turns null or ""
		/// into no value and passes any other text to EnumExtension.Parse.
		/// </summary>
		[SqlName("alarm_type")]
		public String _alarmType
		{
			get
			{
				if (!AlarmType.HasValue) return null;
				return AlarmType.Value.GetEnumDescription();
			}
			set
			{
				if (String.IsNullOrEmpty(value)) AlarmType = null;
				else AlarmType = (EAlarmType) VelvoVex.Data.DataClients.MySqlConnector.EnumExtension.Parse(typeof(EAlarmType), value);
			}
		}

		/// <summary>
		/// Has no SqlName of its own, so it reaches the database only through _alarmType.
		/// </summary>
		public EAlarmType? AlarmType{ get; private set; }

		/// <summary>
		/// The getter writes these Description texts into alarm_type, so editing a Description
		/// changes what is stored for that member.
		/// </summary>
		public enum EAlarmType
		{
			[Description("none")]
			none,
			[Description("low")]
			low, 
			[Description("medium")]
			medium, 
			[Description("high")]
			high, 
			[Description("button")]
			button, 
			[Description("input1")]
			input1
		}

		[SqlName("event_id")]
		public String EventId{ get; private set; }

		[SqlName("camera")]
		public String Camera{ get; private set; }

		[SqlName("loaded_frame_count")]
		public Int32? LoadedFrameCount{ get; set; }

		[SqlName("video_id")]
		public String VideoId{ get; private set; }

		[SqlName("rt_comment")]
		public String RTComment{ get; set; }

		[SqlName("media_cache_id")]
		public Int32? MediaCacheId{ get; set; }

		/// <summary>
		/// The public constructor never sets Created or Updated, so they keep default(DateTime)
		/// until the object is built from a selected row.
		/// </summary>
		[SqlName("created", false, true, false, true)]
		public DateTime Created{ get; private set; }

		[SqlName("updated", false, true, false, true)]
		public DateTime Updated{ get; private set; }

		public override string ToString()
		{
			// A null nullable value formats as an empty string, so an unset FrameCount prints
			// FrameCount=''. Created and Updated are not included.
			return String.Format("[InttelVideo Id='{0}' Serial='{1}' VehRtid='{2}' State='{3}' TStart='{4}' TStop='{5}' FrameCount='{6}' FrameDrops='{7}' ImageDepth='{8}' ImageHeight='{9}' ImageWidth='{10}' VideoBitrate='{11}' VideoDuration='{12}' VideoPcount='{13}' VideoTimescale='{14}' StoredOnDevice='{15}' Filename='{16}' AlarmType='{17}' EventId='{18}' Camera='{19}' LoadedFrameCount='{20}' VideoId='{21}' CompCode='{22}' VehCode='{23}' AccountId='{24}' MemCode='{25}', RTComment='{26}' MediaCacheId='{27}']", Id, Serial, VehRtid, State, TStart.MyDt(), TStop.MyDt(), FrameCount, FrameDrops, ImageDepth, ImageHeight, ImageWidth, VideoBitrate, VideoDuration, VideoPcount, VideoTimescale, StoredOnDevice, Filename, AlarmType, EventId, Camera, LoadedFrameCount, VideoId, CompCode, VehCode, AccountId, MemCode, RTComment, MediaCacheId);
		}

		/// <summary>
		/// Builds a record that is not yet stored. Id stays 0 until Insert sets it. The alarm type
		/// goes through _alarmType so that the text is converted to the enum.
		/// </summary>
		public InttelVideo(String serial, Int32? vehRtid, String state, DateTime tStart, DateTime tStop, Int32? frameCount, Int32? frameDrops, Int32? imageDepth, Int32? imageHeight, Int32? imageWidth, Int32? videoBitrate, Int32? videoDuration, Int32? videoPcount, Int32? videoTimescale, Boolean? storedOnDevice, String filename, String alarmType, String eventId, String camera, Int32? loadedFrameCount, String videoId, String compCode, String vehCode, Int32 accountId, Int32? memCode, String rTComment, Int32? mediaCacheId)
		{
			Serial = serial;
			VehRtid = vehRtid;
			State = state;
			TStart = tStart;
			TStop = tStop;
			FrameCount = frameCount;
			FrameDrops = frameDrops;
			ImageDepth = imageDepth;
			ImageHeight = imageHeight;
			ImageWidth = imageWidth;
			VideoBitrate = videoBitrate;
			VideoDuration = videoDuration;
			VideoPcount = videoPcount;
			VideoTimescale = videoTimescale;
			StoredOnDevice = storedOnDevice;
			Filename = filename;
			_alarmType = alarmType;
			EventId = eventId;
			Camera = camera;
			LoadedFrameCount = loadedFrameCount;
			VideoId = videoId;
			CompCode = compCode;
			VehCode = vehCode;
			AccountId = accountId;
			MemCode = memCode;
			RTComment = rTComment;
			MediaCacheId = mediaCacheId;
		}

		/// <summary>
		/// Used only by SelectList. Its parameters follow the SELECT column order, with created and
		/// updated coming before comp_code, and not the order of the properties.
		/// </summary>
		private InttelVideo(Int32 id, String serial, Int32? vehRtid, String state, DateTime tStart, DateTime tStop, Int32? frameCount, Int32? frameDrops, Int32? imageDepth, Int32? imageHeight, Int32? imageWidth, Int32? videoBitrate, Int32? videoDuration, Int32? videoPcount, Int32? videoTimescale, Boolean? storedOnDevice, String filename, String alarmType, String eventId, String camera, Int32? loadedFrameCount, String videoId, DateTime created, DateTime updated, String compCode, String vehCode, Int32 accountId, Int32? memCode, String rtComment, Int32? mediaCacheId)
		{
			Id = id;
			Serial = serial;
			VehRtid = vehRtid;
			State = state;
			TStart = tStart;
			TStop = tStop;
			FrameCount = frameCount;
			FrameDrops = frameDrops;
			ImageDepth = imageDepth;
			ImageHeight = imageHeight;
			ImageWidth = imageWidth;
			VideoBitrate = videoBitrate;
			VideoDuration = videoDuration;
			VideoPcount = videoPcount;
			VideoTimescale = videoTimescale;
			StoredOnDevice = storedOnDevice;
			Filename = filename;
			_alarmType = alarmType;
			EventId = eventId;
			Camera = camera;
			LoadedFrameCount = loadedFrameCount;
			VideoId = videoId;
			Created = created;
			Updated = updated;
			CompCode = compCode;
			VehCode = vehCode;
			AccountId = accountId;
			MemCode = memCode;
			RTComment = rtComment;
			MediaCacheId = mediaCacheId;
		}

		/// <summary>
		/// Runs the statement and then returns its text to the caller.
		/// </summary>
		public String Update(ISql sql)
		{
			String query = SqlAtt.GetUpdateQuery(this);
			sql.ExecNon(query);
			return query;
		}

		public String Insert(ISql sql)
		{
			String query = SqlAtt.GetInsertQuery(this);
			sql.ExecNon(query);
			// Id has a private setter, so this line and the row constructor are the only places
			// that set it.
			Id = (Int32) sql.LastInsertID;
			return query;
		}

		/// <summary>
		/// For id 42 the filter is "id = 42". Returns the first matching row, or null when no row
		/// matches.
		/// </summary>
		public static InttelVideo Select(ISql sql, Int32 id)
		{
			string where = "id = " + id;
			var ret = SelectList(sql, where);
			if (ret.Count == 0) return null;
			return ret[0];
		}

		public static List<InttelVideo> SelectList(ISql sql, string where = null)
		{
			List<InttelVideo> ret = new List<InttelVideo>();
			String query = "SELECT id, serial, veh_rtid, state, t_start, t_stop, frame_count, frame_drops, image_depth, image_height, image_width, video_bitrate, video_duration, video_pcount, video_timescale, stored_on_device, filename, alarm_type, event_id, camera, loaded_frame_count, video_id, created, updated, comp_code, veh_code, account_id, mem_code, rt_comment, media_cache_id FROM inttel_video";
			// The caller's filter text is appended as-is after WHERE. A null or empty filter
			// returns every row in the table.
			if (!String.IsNullOrEmpty(where)) query += " WHERE " + where;
			Int32 i = 0;
			using (IRtMySqlDataReader r = sql.Exec(query))
				while (r.Read())
				{
					// The column index restarts at 0 for each row. A new column must take the same
					// position in the SELECT list, in this reader call sequence and in the private
					// constructor's parameters.
					i = 0;
					// id, serial, t_start, t_stop, created, updated, comp_code,
					// veh_code and account_id use the non-nullable getters. A NULL or empty alarm_type
					// becomes no AlarmType through the setter.
					var item = new InttelVideo(r.GetInt32(i++), r.GetString(i++), r.GetInt32N(i++), r.GetStringN(i++), r.GetDateTime(i++), r.GetDateTime(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetInt32N(i++), r.GetBooleanN(i++), r.GetStringN(i++), r.GetStringN(i++), r.GetStringN(i++), r.GetStringN(i++), r.GetInt32N(i++), r.GetStringN(i++), r.GetDateTime(i++), r.GetDateTime(i++), r.GetString(i++), r.GetString(i++), r.GetInt32(i++), r.GetInt32N(i++), r.GetStringN(i++), r.GetInt32N(i++));
					ret.Add(item);
				}
			return ret;
		}
	}
}
