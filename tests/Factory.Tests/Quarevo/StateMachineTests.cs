using System.Collections.Generic;
using Quarevo.Application;
using Quarevo.Logger;
using Quarevo.StateMachine;
using UnityEngine;
using Xunit;

namespace FactoryTests
{
	/// <summary>
	/// An application's state machine as the Factory states use it: a state returns the id of the
	/// next one (NONE to stay), and the marked fields go with the change.
	/// </summary>
	public class StateMachineTests
	{
		public enum TestStates { SL_NONE, SL_LOGIN, SL_HOME, SL_UNKNOWN }

		public class TestContext : MbContext { public TestStates mNext; public List<string> mCalls = new List<string>(); }

		public abstract class TestState : MbStateAbstract<TestContext, TestStates>
		{
			[RequiredField] protected int mLoginCount;
			protected TestState(TestStates pId) : base(pId) { }
			public override TestStates update(TestContext pContext) { pContext.mCalls.Add("update " + mId); mLoginCount++; return pContext.mNext; }
			public override void onEnter(TestContext pContext, MbStateAbstract<TestContext, TestStates> pOldState) { pContext.mCalls.Add("enter " + mId + " " + mLoginCount); }
			public override void onLeave(TestContext pContext) { pContext.mCalls.Add("leave " + mId); }
		}

		public class LoginState : TestState
		{
			[OptionalField] protected string mUser = "ann";
			public LoginState() : base(TestStates.SL_LOGIN) { }
		}

		public class HomeState : TestState
		{
			[OptionalField] protected string mUser;
			[RequiredField] protected string mCursus = "none";
			public HomeState() : base(TestStates.SL_HOME) { }
			public override void onEnter(TestContext pContext, MbStateAbstract<TestContext, TestStates> pOldState) { base.onEnter(pContext, pOldState); pContext.mCalls.Add(mUser + " " + mCursus); }
		}

		public class TestApplication : MbApplication<TestContext, TestStates>
		{
			protected override List<MbStateAbstract<TestContext, TestStates>> buildStates()
			{
				return new List<MbStateAbstract<TestContext, TestStates>> { new LoginState(), new HomeState() };
			}
			protected override TestContext buildContext() { return new TestContext(); }
		}

		[Fact]
		public void StatesSwitchOnTheReturnedIdAndHandOnTheirMarkedFields()
		{
			using (new TestHost(typeof(MbLogger)))
			{
				var lErrors = new List<string>();
				Application.logMessageReceivedThreaded += Collect;
				void Collect(string pText, string pStack, LogType pType) { if (pType == LogType.Error) lErrors.Add(pText); }
				try
				{
					var lApplication = new TestApplication();
					lApplication.initialize();
					var lContext = lApplication.getContext();

					for (int i = 0; i < 3; i++) lApplication.update();
					lContext.mNext = TestStates.SL_HOME;
					lApplication.update();
					// The count goes on, the optional user too; the cursus that the login state lacks is
					// an error and stays as it was.
					Assert.Equal(new List<string> { "enter SL_LOGIN 0", "update SL_LOGIN", "update SL_LOGIN", "update SL_LOGIN", "leave SL_LOGIN", "enter SL_HOME 3", "ann none" }, lContext.mCalls);
					Assert.Single(lErrors);
					Assert.Contains("mCursus", lErrors[0]);

					// Its own id and an id that no state has leave the active state as it is.
					lContext.mCalls.Clear();
					lApplication.update();
					lContext.mNext = TestStates.SL_UNKNOWN;
					lApplication.update();
					Assert.Equal(new List<string> { "update SL_HOME", "update SL_HOME" }, lContext.mCalls);
					Assert.Equal(3, lErrors.Count);
				}
				finally
				{
					Application.logMessageReceivedThreaded -= Collect;
				}
			}
		}
	}
}
