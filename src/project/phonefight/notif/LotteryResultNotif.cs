/*
 * Holds the result of a lottery call: a list of game results, a single bubble result wrapped in a
 * one-item list, or an error. IsOneBubbleResult records whether the single-result constructor was
 * used, and OneResult returns the first item only in that case.
 */
using System;
using System.Collections.Generic;
using com.nordevo.fw.unity.notif;
using com.nordevo.fw.unity.utils;
using com.nordevo.project.phonefight.model.lottery.dto;

namespace com.nordevo.project.phonefight.notif {
	public class LotteryResultNotif : Notif {
		public const string ON_ASYNC_RESULT = "ON_LOTTERY_ASYNC_RESULT";
		public const string ON_ASYNC_ERROR = "ON_LOTTERY_ASYNC_ERROR";

		List<LotteryGameResult> result;
		bool isOneBubbleResult;
		Error error;

		public LotteryResultNotif (string type, List<LotteryGameResult> result) : base(type) {
			this.result = result;
			isOneBubbleResult = false;
		}

		public LotteryResultNotif (string type, LotteryGameResult result) : base(type) {
			this.result = new List<LotteryGameResult>(){result};
			isOneBubbleResult = true;
		}

		public LotteryResultNotif (string type, Error error) : base(type) {
			this.error = error;
		}

		public Error Error {
			get { return error; }
		}

		public List<LotteryGameResult> Result {
			get { return result; }
		}

		public LotteryGameResult OneResult {
			get { 
				if (!isOneBubbleResult) return null;
				if (result == null || result.Count < 1) return null;
				return result[0];
			}
		}

		public bool IsOneBubbleResult {
			get {
				return isOneBubbleResult;
			}
		}

		public override Notif Clone () {
			// The list constructor is reused and the error and flag are copied afterwards, so the
			// clone refers to the same list as this notice.
			LotteryResultNotif orn = new LotteryResultNotif (Type, result);
			orn.error = error;
			orn.isOneBubbleResult = isOneBubbleResult;
			return orn;
		}
	}
}
