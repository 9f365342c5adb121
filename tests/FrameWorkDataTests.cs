using System;
using System.Linq;
using FrameWork.Data.PTZ;
using Google.ProtocolBuffers;
using FrameWork.Data.Timecode.Input;
using Xunit;
using e_timecode_source = FrameWork.Data.Timecode.Input.configuration.Types.e_timecode_source;
using input_type = FrameWork.Data.Timecode.Input.configuration.Types.input_type;

namespace FrontEnd.Tests
{
	public class FrameWorkDataTests
	{
		[Fact]
		public void TimecodeConfigurationRoundTripsValuesAndDefaults()
		{
			configuration sent = configuration.CreateBuilder()
				.AddInputs(input_type.CreateBuilder().SetSource(e_timecode_source.other_input).SetSourceNum(3))
				.AddInputs(input_type.CreateBuilder())
				.Build();

			configuration got = configuration.ParseFrom(sent.ToByteArray());

			Assert.Equal(sent, got);
			Assert.Equal(2, got.InputsCount);
			Assert.Equal(e_timecode_source.other_input, got.GetInputs(0).Source);
			Assert.Equal(3, got.GetInputs(0).SourceNum);
			Assert.False(got.GetInputs(1).HasSource);
			Assert.Equal(e_timecode_source.system_time, got.GetInputs(1).Source);
			Assert.Equal(-1, got.GetInputs(1).SourceNum);
		}

		[Fact]
		public void TimecodeInputDropsUnknownEnumNumberAndSkipsUnknownField()
		{
			// source = 7 (no such e_timecode_source), an unknown field 3 = "x", source_num = 5
			byte[] bytes = { 80, 7, 26, 1, (byte)'x', 160, 1, 5 };

			input_type got = input_type.ParseFrom(bytes);

			Assert.False(got.HasSource);
			Assert.Equal(e_timecode_source.system_time, got.Source);
			Assert.Equal(5, got.SourceNum);
		}

		// Every message of the assembly, each field set (messages as their empty default, one
		// element of each list), comes back equal from its bytes; a cut record is refused.
		[Fact]
		public void EveryMessageRoundTripsAndACutOneIsRefused()
		{
			var types = typeof(configuration).Assembly.GetTypes().Where(t => typeof(IMessageLite).IsAssignableFrom(t) && t.GetMethod("CreateBuilder", Type.EmptyTypes) != null).ToList();
			Assert.True(types.Count > 50);
			foreach (Type t in types)
			{
				object builder = t.GetMethod("CreateBuilder", Type.EmptyTypes).Invoke(null, null);
				foreach (var set in builder.GetType().GetMethods().Where(m => (m.Name.StartsWith("Set") || m.Name.StartsWith("Add")) && m.GetParameters().Length == 1))
				{
					Type p = set.GetParameters()[0].ParameterType;
					object v = p == typeof(bool) ? true : p == typeof(string) ? "x" : p.IsEnum ? Enum.GetValues(p).Cast<object>().Last()
						: p.IsPrimitive ? Convert.ChangeType(7, p) : p.GetProperty("DefaultInstance")?.GetValue(null);
					if (v != null) set.Invoke(builder, new[] { v });
				}
				var sent = (IMessageLite)builder.GetType().GetMethod("Build").Invoke(builder, null);
				Assert.Equal(sent, t.GetMethod("ParseFrom", new[] { typeof(byte[]) }).Invoke(null, new object[] { sent.ToByteArray() }));
			}
			byte[] bytes = configuration.CreateBuilder().AddInputs(input_type.CreateBuilder().SetSourceNum(300)).Build().ToByteArray();
			Assert.Throws<InvalidProtocolBufferException>(() => configuration.ParseFrom(bytes.Take(bytes.Length - 1).ToArray()));
		}

		[Fact]
		public void PtzCameraRoundTripsValuesAndDefaults()
		{
			config.Types.camera sent = config.Types.camera.CreateBuilder()
				.SetProtocolId("visca")
				.SetConnection(config.Types.connection_setting.CreateBuilder()
					.SetType(config.Types.connection_type_enum.SERIAL)
					.SetSerial(config.Types.connection_serial_setting.CreateBuilder().SetPort("COM3").SetChainIndex(2)))
				.SetInputIndex(-1)
				.SetFocus(0.25)
				.SetWb(config.Types.white_balance_enum.MANUAL)
				.SetCredentials(config.Types.auth_type.CreateBuilder().SetUsername("admin"))
				.Build();

			config.Types.camera got = config.Types.camera.ParseFrom(sent.ToByteString());

			Assert.Equal(sent, got);
			Assert.Equal("COM3", got.Connection.Serial.Port);
			Assert.Equal(config.Types.connection_type_enum.SERIAL, got.Connection.Type);
			Assert.True(got.HasInputIndex);
			Assert.Equal(-1, got.InputIndex);
			Assert.Equal(0.25, got.Focus);
			Assert.Equal(config.Types.white_balance_enum.MANUAL, got.Wb);
			Assert.Equal("admin", got.Credentials.Username);
			Assert.Equal("", got.Credentials.Password);
			Assert.False(got.HasPresetSpeed);
			Assert.Equal(1.0, got.PresetSpeed);
			Assert.True(got.AutoFocus);
			Assert.Equal(1.0, got.Iris);
		}
	}
}
