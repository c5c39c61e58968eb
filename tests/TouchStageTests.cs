/*
 * Tests for the touch stage, which loads after a click at 0.8, 0.1 on the title. A touched goal
 * shows an info image, and two seconds later the next stage loads. A corner click skips stages,
 * and the tests also cover the events of individual stages.
 */
using UnityEngine;
using Xunit;

public class TouchStageTests : Game {
	World World { get { return Find<World>(); } }

	void TouchStage() {
		Start();
		Play("wait 0.5", "click 0.8 0.1");
		Assert.True(Loaded("Stage"));
	}

	[Fact]
	public void TheHandOnTheGoalShowsAnInfoAndTwoSecondsLaterTheNextStageUntilTheTitle() {
		Start();
		// Clicking with no wait first does not load the stage.
		Play("click 0.7 0.1", "click 0.8 0.2");
		Assert.False(Loaded("Stage"));
		TouchStage();
		for (int stage = 1; stage <= 10; stage++) {
			// Each goal is touched twice. Right away an info number from 8 to 13 shows. The stage
			// id changes between 1.9 s and 2.1 s, and the goal that was reached is removed.
			Play("touch Goal" + stage, "touch Goal" + stage);
			Assert.InRange(Find<Information>().number, 8, 13);
			Play("wait 1.9");
			Assert.Equal(stage, World.stg_id);
			Play("wait 0.2");
			Assert.Equal(stage + 1, World.stg_id);
			Assert.Null(GameObject.Find("Goal" + stage));
			Assert.Equal("tx_Info[" + Find<Information>().number + "]", Find<Information>().GetComponent<GUITexture>().texture.name);
		}
		// Goal11 follows stage 10 and returns to the title after the same two-second delay.
		Play("touch Goal11", "wait 1.9");
		Assert.False(Loaded("Title"));
		Play("wait 0.2");
		Assert.True(Loaded("Title"));
	}

	[Fact]
	public void TheCornerClickSkipsStagesOneToSixAndEscapeGoesBackToTheTitle() {
		TouchStage();
		// Each click at 0.95, 0.05 advances one stage, up to 7 and no further.
		Play("click 0.8 0.1");
		Assert.Equal(1, World.stg_id);
		for (int stage = 2; stage <= 7; stage++) {
			Play("click 0.95 0.05");
			Assert.Equal(stage, World.stg_id);
		}
		Play("click 0.95 0.05");
		Assert.Equal(7, World.stg_id);
		Play("key Escape");
		// Escape leaves "level Title" as the last line of the output.
		Assert.EndsWith("level Title" + System.Environment.NewLine, Output.ToString());
	}

	[Fact]
	public void TheStageEventsMoveTheCatwalkBlowUpTurnTheSkyAndSpeedTheConveyor() {
		TouchStage();
		// In stage 2, touching World makes the catwalk rigidbody non-kinematic. Four seconds later
		// it rests near z 2.9 and is kinematic again.
		Play("click 0.95 0.05", "wait 1");
		Transform catwalk = Find<Rigidbody>().transform;
		Assert.Equal(0, catwalk.position.z);
		Play("touch World", "wait 1");
		Assert.False(Find<Rigidbody>().isKinematic);
		Play("wait 3");
		Assert.Equal(2.9f, catwalk.position.z, 1);
		Assert.True(Find<Rigidbody>().isKinematic);

		Play("click 0.95 0.05", "wait 1");
		Assert.Null(Find<Explosion>());
		// In stage 3 the explosion rises from between 1.5 and 2.5 to between 3 and 3.1 within a
		// second, and it keeps turning.
		Play("touch World", "wait 0.1");
		Explosion explosion = Find<Explosion>();
		Assert.InRange(explosion.transform.position.y, 1.5f, 2.5f);
		Play("wait 1");
		Assert.InRange(explosion.transform.position.y, 3, 3.1f);
		Vector3 turned = explosion.transform.eulerAngles;
		Play("wait 0.1");
		Assert.NotEqual(turned, explosion.transform.eulerAngles);

		for (int stage = 3; stage < 7; stage++) Play("click 0.95 0.05");
		Play("wait 1");
		// In stage 7 the skybox rotation matrix changes over one second.
		Matrix4x4 sky = (Matrix4x4)UnitySkyMat.customSkybox.values["_SkyRotation"];
		Play("wait 1");
		Assert.NotEqual(sky.m[0], ((Matrix4x4)RenderSettings.skybox.values["_SkyRotation"]).m[0]);

		Play("touch Goal7", "wait 2.1", "touch Goal8", "wait 2.1");
		Assert.Equal(9, World.stg_id);
		QCam cam = Find<QCam>();
		// In stage 9 the corner click switches the conveyor between normal and fast. At fast speed
		// the camera rig moves FastSpeed along z each second.
		Assert.Equal(cam.NormalSpeed, cam.ConveyorSpeed);
		Play("click 0.95 0.05");
		Assert.Equal(cam.FastSpeed, cam.ConveyorSpeed);
		float z = cam.CameraRig.position.z;
		Play("wait 1");
		Assert.Equal(z + cam.FastSpeed, cam.CameraRig.position.z, 2);
		Play("click 0.95 0.05");
		Assert.Equal(cam.NormalSpeed, cam.ConveyorSpeed);
	}
}
