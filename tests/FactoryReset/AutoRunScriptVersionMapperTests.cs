/*
 * These tests check how shell and factory-reset version strings map to the auto-run script
 * version, using values just at and just past each boundary. Versions below the supported range
 * raise a not-compatible exception, while null or non-numeric strings raise a separate parse
 * exception.
 */
using System;
using RMShell.FactoryReset.Shared.Exceptions;
using RMShell.FactoryReset.Shared.Helper;
using Xunit;

namespace VisuNetCC.Tests.FactoryReset
{
    public class AutoRunScriptVersionMapperTests
    {
        [Theory]
        [InlineData("5.3.0.928", "1.0.0")]
        [InlineData("5.5.2.0", "1.1.0")]
        [InlineData("6.1", "2.0.0")]
        public void ShellVersion_MapsToScriptVersion(string shellVersion, string expected)
        {
            Assert.Equal(new Version(expected), AutoRunScriptVersionMapper.FromShellVersionToAutoRunScriptVersion(shellVersion));
        }

        [Theory]
        [InlineData("6.0.0.0", "1.0.0")]
        [InlineData("6.0.0.218", "1.0.0")]
        [InlineData("6.0.0.219", "1.1.0")]
        [InlineData("6.3", "2.0.0")]
        public void FactoryResetVersion_MapsToScriptVersion(string factoryResetVersion, string expected)
        {
            Assert.Equal(new Version(expected), AutoRunScriptVersionMapper.FromFactoryResetVersionToAutoRunScriptVersion(factoryResetVersion));
        }

        [Fact]
        public void OldVersions_AreNotCompatible()
        {
            Assert.Throws<AutoRunScriptVersionMapperNotCompatibleException>(() => AutoRunScriptVersionMapper.FromShellVersionToAutoRunScriptVersion("5.3.0.927"));
            Assert.Throws<AutoRunScriptVersionMapperNotCompatibleException>(() => AutoRunScriptVersionMapper.FromFactoryResetVersionToAutoRunScriptVersion("5.9"));
        }

        /// <summary>
        /// Both a null and a non-numeric version must give the parse exception, not the
        /// not-compatible one, for both mapping methods.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("six")]
        public void UnparsableVersions_Throw(string version)
        {
            Assert.Throws<AutoRunScriptVersionMapperParseVersionException>(() => AutoRunScriptVersionMapper.FromShellVersionToAutoRunScriptVersion(version));
            Assert.Throws<AutoRunScriptVersionMapperParseVersionException>(() => AutoRunScriptVersionMapper.FromFactoryResetVersionToAutoRunScriptVersion(version));
        }
    }
}
