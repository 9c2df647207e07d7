/*
 * Builds an in-memory lookup of firmware module records from an XML repository file that is read
 * through the injected file reader. Create passes the reader and the file name to the nested
 * repository. Its constructor parses every module element under the single firmwares root once,
 * checks ids, flags and firmware paths, and throws XmlException at the first problem. Lookups go
 * through the indexer, which returns the parsed record or creates and caches a placeholder for an
 * id the file did not list.
 */
using FwLoader.Services.Tools.FileReader;
using System;
using System.Xml;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace FwLoader.Services.FirmwareRepository
{
    public class FirmwareRepoFactory : IFirmwareRepoFactory
    {
        #region Constants

        /// <summary>
        /// Bit 15 of a product id. In both fallback branches it alone decides EepromLock, e.g.
        /// 0x8001 &amp; 0x8000 = 0x8000 gives true.
        /// </summary>
        private const int MASK_PID_DENY_FLASH = 0x8000;
        /// <summary>
        /// Bits 15 and 14 together. Only an id with neither bit set has its mc element looked up:
        /// 0x1234 &amp; 0xC000 = 0 does, while 0x4001 &amp; 0xC000 = 0x4000 skips it.
        /// </summary>
        private const int MASK_PID_DENY_FLASH_NO_MC = 0xC000;

        #endregion
        #region Fields

        /// <summary>
        /// Shared with every repository this factory creates. It reads the XML text and checks that
        /// firmware files exist.
        /// </summary>
        private readonly IFileReader _reader;

        #endregion
        #region Ctor

        public FirmwareRepoFactory(IFileReader fileReader)
        {
            this._reader = fileReader ?? throw new ArgumentNullException("fileReader");
        }

        #endregion
        #region Public Methods

        public IFirmwareRepository Create(string fileName)
        {
            // Null or empty names are rejected before any file access. Every other name is passed
            // on unchecked.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new FileNotFoundException();
            }

            return new FirmwareRepository(this._reader, fileName);
        }

        #endregion
        #region Nested Classes

        /// <summary>
        /// The whole file is parsed in the constructor, so an instance exists only if every module
        /// entry passed validation.
        /// </summary>
        private class FirmwareRepository : IFirmwareRepository
        {
            #region Fields

            /// <summary>
            /// Keyed by product id. The constructor fills it, and the indexer adds placeholders for
            /// ids not found in the file.
            /// </summary>
            private readonly IDictionary<uint, IFirmwareModuleRecord> _moduleRecs;

            #endregion
            #region Ctor

            public FirmwareRepository(IFileReader reader, string fileName)
            {
                // XDocument.Parse throws XmlException on malformed text. GetNode then demands
                // exactly one firmwares element.
                var rootNode = XDocument.Parse(reader.ReadText(fileName)).GetNode("firmwares");
                this._moduleRecs = new Dictionary<uint, IFirmwareModuleRecord>();
                // GetNodes throws when there is no module element, so a repository with no modules
                // cannot be loaded.
                foreach (var moduleNode in rootNode.GetNodes("module"))
                {
                    var pidStr = moduleNode.GetValue("id");
                    uint pid;
                    // The id is read as bare hex digits: "10" parses to 16, and a "0x" prefix
                    // fails parsing.
                    if (!uint.TryParse(pidStr, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out pid))
                    {
                        throw new XmlException("Неверный формат идентификатора одного из модулей");
                    }

                    // A duplicate id aborts the load instead of letting the later entry overwrite
                    // the earlier one.
                    if (this._moduleRecs.ContainsKey(pid))
                    {
                        throw new XmlException($"Для двух или более модулей указан один и тот же идентификатор {pid:X8}");
                    }

                    bool hasSubModules = false;
                    // HasSubModules is optional and defaults to false. When present, bool.TryParse
                    // accepts "true" or "false" in any letter case, and any other text aborts the
                    // load.
                    if (moduleNode.ContainsChildNode("HasSubModules"))
                    {
                        if(!bool.TryParse(moduleNode.GetValue("HasSubModules"), out hasSubModules))
                        {
                            throw new XmlException("Неверный формат HasSubmodules одного из модулей");
                        }
                    }

                    // The description is mandatory: GetValue throws if it is missing, repeated or
                    // blank.
                    var desc = moduleNode.GetValue("description");

                    // Records built in this branch always get EepromLock false.
                    if ((pid & MASK_PID_DENY_FLASH_NO_MC) == 0)
                    {
                        var mcNode = moduleNode.Element("mc");
                        // With no mc element the module is still marked as having a CPU, but with
                        // an empty firmware path (this uses the bool constructor).
                        if (mcNode == null)
                        {
                            this._moduleRecs[pid] = new ModuleRec(pid, false, hasSubModules, true)
                            {
                                Description = desc
                            };
                        }
                        else
                        {
                            // The mc path is taken relative to the repository file's folder, and
                            // Path.Combine returns an absolute mc value unchanged. Only the first
                            // direct mc child is read.
                            var fwPath = Path.Combine((Path.GetDirectoryName(fileName) ?? string.Empty), mcNode.Value);
                            // Checked at load time, so a stored record never points to a file that
                            // was absent when the repository was loaded.
                            if (!reader.IsFileExist(fwPath))
                            {
                                throw new XmlException("Неверный путь к файлу прошивки: " + fwPath);
                            }

                            this._moduleRecs[pid] = new ModuleRec(pid, false, hasSubModules, fwPath)
                            {
                                Description = desc
                            };
                        }
                    }
                    else
                    {
                        // Ids with bit 14 or bit 15 set get no CPU and no firmware path.
                        // EepromLock follows bit 15 alone, so 0x4001 gives false and 0xC001 gives
                        // true.
                        this._moduleRecs[pid] = 
                            new ModuleRec(pid, ((pid & MASK_PID_DENY_FLASH) != 0), hasSubModules, false)
                                {
                                    Description = desc
                                };
                    }
                }
            }

            #endregion
            #region Indexator

            public IFirmwareModuleRecord this[uint id]
            {
                get
                {
                    // An id missing from the file is not an error. A placeholder with no CPU, no
                    // submodules and EepromLock taken from bit 15 is stored, so later lookups of
                    // the same id return that same object.
                    if (!this._moduleRecs.ContainsKey(id))
                    {
                        return this._moduleRecs[id] = new ModuleRec(id, ((id & MASK_PID_DENY_FLASH) != 0), false, false)
                        {
                            // Embeds the id as eight hex digits, e.g. id 66 gives 0x00000042.
                            Description = $"Неизвестный модуль (ProductId: 0x{id:X8})."
                        };
                    }
                    return this._moduleRecs[id];
                }
            }

            #endregion
            #region Nested Class

            /// <summary>
            /// Per-module data. HasCPU and FwFilePath are set by one of two constructors.
            /// </summary>
            private class ModuleRec : IFirmwareModuleRecord
            {
                #region Fields

                private string _description;

                #endregion
                #region IFirmwareModuleRecord Implementation

                public uint ProductId { get; }

                public bool HasCPU { get; }

                public bool HasSubModules { get; }

                public bool EepromLock { get; }

                public string FwFilePath { get; }

                public string Description
                {
                    // Never returns null: an unset description reads as "Empty", and assigning
                    // null keeps the current value.
                    get { return this._description ?? "Empty"; }
                    set
                    {
                        if (value != null)
                            this._description = value;
                    }
                }

                #endregion
                #region Ctor

                public ModuleRec(uint productId, bool eepromLock, bool hasSubModule, string fwFilePath)
                {
                    this.ProductId = productId;
                    this.EepromLock = eepromLock;
                    this.HasSubModules = hasSubModule;

                    // HasCPU is derived from the path. A non-empty path gives true; a null or
                    // empty one gives false and an empty FwFilePath.
                    if (!string.IsNullOrEmpty(fwFilePath))
                    {
                        this.HasCPU = true;
                        this.FwFilePath = fwFilePath;
                    }
                    else
                    {
                        this.HasCPU = false;
                        this.FwFilePath = string.Empty;
                    }
                }

                /// <summary>
                /// Lets the caller set HasCPU directly while FwFilePath stays empty, as for a
                /// module without an mc element.
                /// </summary>
                public ModuleRec(uint productId, bool eepromLock, bool hasSubModule, bool hasCpu)
                {
                    this.ProductId = productId;
                    this.EepromLock = eepromLock;
                    this.HasSubModules = hasSubModule;

                    this.HasCPU = hasCpu;
                    this.FwFilePath = string.Empty;
                }

                #endregion
            }

            #endregion
        }

        #endregion
    }
}
