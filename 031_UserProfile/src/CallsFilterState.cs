/*
 * Holds the full state of a calls filter as public fields and converts it to and from XML text
 * with XmlSerializer. Every sub-filter field starts as an unset instance. Serizalize writes the
 * object and removes the UTF-16 XML declaration. Deserialize reads such text back and returns null
 * when the result is not a CallsFilterState. IsEmpty checks the criteria group by group and
 * reports whether none of them would narrow the call list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml.Serialization;

namespace UserProfile
{
	/// <summary>
	/// Описывает состояние фильтра
	/// </summary>
	public class CallsFilterState
	{
		public CallsFilterState()
		{
		}

		/// <summary>
		/// Serializes through a StringWriter, whose encoding is UTF-16, so the declaration the
		/// serializer emits names utf-16. That exact declaration text is then replaced with an
		/// empty string, which leaves only the root element. The serializer is built from the
		/// runtime type of _Filter, so a null argument throws.
		/// </summary>
		public static string Serizalize(CallsFilterState _Filter)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(_Filter.GetType());
			using (System.IO.StringWriter writer = new System.IO.StringWriter())
			{
				xmlSerializer.Serialize(writer, _Filter);
				return writer.ToString().Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "");
			}
		}

		/// <summary>
		/// Parses the given text with an XmlSerializer for CallsFilterState. Malformed XML makes
		/// XmlSerializer.Deserialize throw instead of returning null.
		/// </summary>
		public static CallsFilterState Deserialize(string xml)
		{
			string x = xml;
			x.Insert(0, "<?xml version=\"1.0\" encoding=\"utf-16\"?>");
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(CallsFilterState));
			
			using (System.IO.StringReader stream = new System.IO.StringReader(xml))
			{
				object obj = xmlSerializer.Deserialize(stream);
				
				// The type test also rejects a null result, so the caller gets null rather than an
				// exception in that case.
				if (obj != null && obj is CallsFilterState)
				{
					return (CallsFilterState)obj;
				}
				else
				{
					return null;
				}

			}
		}

		/// <summary>
		/// Each sub-filter is created at construction, so IsEmpty and callers can read Enabled
		/// without null checks. XmlSerializer overwrites these defaults with any values present in
		/// the document.
		/// </summary>
		public SubscriberFilterState NearEnd = new SubscriberFilterState();
		public SubscriberFilterState FarEnd = new SubscriberFilterState();
		public Filter3State CallDirection = new Filter3State();
		public Filter2State IsImportant = new Filter2State();
		public Filter2State IsProcessed = new Filter2State();
		public Filter2State IsMissed = new Filter2State();
		public Filter2State IsArchived = new Filter2State();
		public Filter2State IsTrash = new Filter2State();
		public Filter2State IsFax = new Filter2State();
		public Filter2State IsFaxDecoded = new Filter2State();
		public Filter2State HasTextFile = new Filter2State();
		public Filter2State HasVideo = new Filter2State();
		public FilterText Duration = new FilterText();
		public FilterText Comments = new FilterText();
		public FilterText Keywords = new FilterText();
		public FilterText CallLabel = new FilterText();
		public FilterText Operator = new FilterText();
		public FilterText Group = new FilterText();
		public FilterText TextLabels = new FilterText();
		public FilterText CallID = new FilterText();
		public FilterText RandomID = new FilterText();
		public Filter2State IsRandom = new Filter2State();
		/// <summary>
		/// Starts at -1, and IsEmpty does not look at this count.
		/// </summary>
		public int RandomCallsCount = -1;
		public FilterText Theme = new FilterText();
		public Filter2State HasScoreCard = new Filter2State();
		public FilterText CardTemplate = new FilterText();
		public FilterText ScoreRange = new FilterText();
        public FilterText ClientSpeechRatio = new FilterText();
        public FilterText OperatorSpeechRatio = new FilterText();
        public FilterText OperatorToClientSpeechRatio = new FilterText();
        public FilterText Silence = new FilterText();
        public FilterText TalkOver = new FilterText();
        public FilterText ClientInterrupted = new FilterText();
        public FilterText OperatorInterrupted = new FilterText();
        
        public FilterText NativeCtiCallId = new FilterText();
        public FilterText TransferredTo = new FilterText();
        public FilterText TimeToHookOff = new FilterText();
        public FilterText CtiCallHoldTime = new FilterText();
        public FilterText CtiCallHoldsNumber = new FilterText();
        public FilterText CtiCallTransfersNumber = new FilterText();
        public FilterText CallsLastDay = new FilterText();
        public FilterText CallsLastWeek = new FilterText();
        public FilterText CallsLastMonth = new FilterText();
        public Filter2State BreakOnHold = new Filter2State();
        public FilterText CallBreakInitiator = new FilterText();
        
        //UserFields
        public FilterText UserField1 = new FilterText();
        public FilterText UserField2 = new FilterText();
        public FilterText UserField3 = new FilterText();
        public FilterText UserField4 = new FilterText();
        public FilterText UserField5 = new FilterText();

        /// <summary>
        /// Serialized under the element name FilterParametersList rather than the field name, so
        /// the XML element name stays the same even if the field is renamed.
        /// </summary>
        [XmlArray("FilterParametersList")]
        public System.Collections.Generic.List<ParamFilterWrapper> ScoreCardGlobalParameters = new System.Collections.Generic.List<ParamFilterWrapper>();
        
        /// <summary>
        /// Serialized as SortingOrderList. Sorting entries do not count as a filter in IsEmpty.
        /// </summary>
        [XmlArray("SortingOrderList")]
        public System.Collections.Generic.List<SortingOrderState> SortingOrderList = new System.Collections.Generic.List<SortingOrderState>();

        public string UFFilter = string.Empty;
		public string UFSortingOrder = string.Empty;
		public string Condition = string.Empty;
		public string Description = string.Empty;
		/// <summary>
		/// Left null by default, unlike the other collections. IsEmpty treats null and empty the
		/// same way.
		/// </summary>
		public System.Collections.ArrayList SelectedChannelsID;        
		/// <summary>
		/// Returns false at the first active criterion: any selected channel, a NearEnd or FarEnd
		/// that differs from a new SubscriberFilterState, any sub-filter with Enabled set, or any
		/// score card parameter. A disabled sub-filter counts as unset whatever its State, Text or
		/// range values hold. For example, a Filter2State with State true and Enabled false still
		/// leaves the filter empty. The string fields, the sorting list and RandomCallsCount are
		/// not checked.
		/// </summary>
		public bool IsEmpty()
		{
			if (SelectedChannelsID != null && SelectedChannelsID.Count > 0)
				return false;

			// Compares against a newly constructed SubscriberFilterState through that type's
			// Equals, so the result follows how SubscriberFilterState defines equality.
			if (!NearEnd.Equals(new SubscriberFilterState()))
				return false;

			if (!FarEnd.Equals(new SubscriberFilterState()))
				return false;

			if (
				CallDirection.Enabled ||
				IsImportant.Enabled ||
				IsProcessed.Enabled ||
				IsMissed.Enabled ||
				IsArchived.Enabled ||
				IsTrash.Enabled ||
				IsFax.Enabled ||
				IsFaxDecoded.Enabled ||
				HasTextFile.Enabled ||
				HasVideo.Enabled
				)
				return false;

			if (
				Duration.Enabled ||
				Comments.Enabled ||
				Keywords.Enabled ||
				CallLabel.Enabled ||
				Operator.Enabled ||
				Group.Enabled
				)
				return false;

			if (
				TextLabels.Enabled
				)
				return false;

			if (
				CallID.Enabled
			)
				return false;

			if (
				RandomID.Enabled ||
				IsRandom.Enabled
				)
				return false;

			if (
				Theme.Enabled
				)
				return false;

			if (
				HasScoreCard.Enabled ||
				CardTemplate.Enabled ||
				ScoreRange.Enabled
				)
				return false;
			
			if (
				ClientSpeechRatio.Enabled ||
				OperatorSpeechRatio.Enabled ||
				OperatorToClientSpeechRatio.Enabled ||
				Silence.Enabled ||
				TalkOver.Enabled ||
				ClientInterrupted.Enabled ||
				OperatorInterrupted.Enabled
				)
				return false;

			if (
				NativeCtiCallId.Enabled ||
				TransferredTo.Enabled ||
				TimeToHookOff.Enabled ||
				CtiCallHoldTime.Enabled ||
				CtiCallHoldsNumber.Enabled ||
				CtiCallTransfersNumber.Enabled ||
				CallsLastDay.Enabled ||
				CallsLastWeek.Enabled ||
				CallsLastMonth.Enabled ||
				BreakOnHold.Enabled ||
				CallBreakInitiator.Enabled
                )
				return false;

			if (
				UserField1.Enabled ||
				UserField2.Enabled ||
				UserField3.Enabled ||
				UserField4.Enabled ||
				UserField5.Enabled
				)
				return false;


			// A null parameter list and an empty one both count as no score card filter.
			if (ScoreCardGlobalParameters != null && ScoreCardGlobalParameters.Count > 0)
				return false;

			return true;

		}
	}
}
