/*
 * Reports whether two XML strings are identical by ordinal comparison, so any case or whitespace
 * difference counts as unequal. Each string is fetched fresh from its delegate on every call.
 */
using System;

namespace Fenrevel.Link.Core
{
	public sealed class ConfigurationXmlComparer : IConfigurationXmlComparer
	{
		private readonly Func<string> _getApplicationXml;
		private readonly Func<string> _getFileSystemXml;

		public ConfigurationXmlComparer(Func<string> getApplicationXml, Func<string> getFileSystemXml)
		{
			_getApplicationXml = getApplicationXml;
			_getFileSystemXml = getFileSystemXml;
		}

		public bool ContentsEqual() => _getFileSystemXml().Equals(_getApplicationXml(), StringComparison.Ordinal);
	}
}
