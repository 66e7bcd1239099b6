/*
 * Gives a DTM bridge its startup settings, built from a configuration folder path and an SDK init
 * string. The constructor parses the init string once into an SdkInitStringStore and fixes the
 * file names and paths. The menu, access-type, layout, toolbar and style properties look up their
 * key in that store on every read. When a key is absent they return a default or an empty string.
 * DtmIdentificationMenu reads DtmDataAccessType, so the access-type key also selects the
 * identification menu. Deriving from MarshalByRefObject lets callers in another application domain
 * use this object by reference rather than as a copy.
 */
using System;

using ZenbeFen.GenericUI.DtmBridge.GaldaVo.SdkLayer;
using ZenbeFen.GenericUI.EddDataTypes;
using ZenbeFen.GenericUI.Core;

namespace ZenbeFen.GenericUI.DtmBridge.GaldaVo
{
  public class SdkDtmBridgeInitSettings : MarshalByRefObject, IDtmBridgeInitSettings
  {
    private readonly string _DtmConfigurationPath;
    private readonly string _DtmConfigurationFileName;
    private readonly string _DtmConfigurationSchemaFileName;
    private readonly string _ModulePath;
    private readonly SdkInitStringStore _SdkInitStringStore;
    /// <summary>
    /// These key names are what the properties look up in the init string store; being internal,
    /// they are visible elsewhere in this assembly.
    /// </summary>
    internal static readonly string _InitStringRootMenuKey = "RootMenu";
    private static readonly string _DefaultRootMenu = "root_menu";
    internal static readonly string _InitStringAcessTypeKey = "AcessType";
    private static readonly EddAccessType _DefaultAcessType = EddAccessType.eatONLINE;
    internal static readonly string _InitStringGuiLayoutKey = "GuiLayout";
    private static readonly string _DefaultGuiLayout = "Advanced";
    internal static readonly string _InitStringToolbarMenuKey = "ToolbarMenu";
    private static readonly string _DtmIdentificationMenuOnline = "__DDC__OnlineIdentificationAreaMenu"; 
    private static readonly string _DtmIdentificationMenuOffline = "__DDC__OfflineIdentificationAreaMenu";
    internal static readonly string _InitStringMenuStyleKey = "RootMenuStyle";
    private readonly FileLocator _FileLocator;

    /// <summary>
    /// Both paths take the same configuration folder, and the configuration and schema file names
    /// are fixed rather than read from the init string.
    /// </summary>
    public SdkDtmBridgeInitSettings( string configurationDataPath, string sdkModuleInitString )
    {
      _SdkInitStringStore = new SdkInitStringStore( sdkModuleInitString );
      _DtmConfigurationPath = configurationDataPath;
      _DtmConfigurationFileName = "DtmGuiConfiguration.xml";
      _DtmConfigurationSchemaFileName = "DtmGuiConfiguration.xsd";
      _ModulePath = configurationDataPath;

      // The locator is given a single search folder, the configuration data path.
      _FileLocator = new FileLocator(new[] { configurationDataPath });
    }

    #region IDtmBridgeInitSettings Members

    public string DtmRootMenu
    {
      get
      {
        if (_SdkInitStringStore.ContainsKey(_InitStringRootMenuKey))
        {
          return _SdkInitStringStore.GetValue(_InitStringRootMenuKey);
        }
        else
        {
          return _DefaultRootMenu;
        }
      }
    }

    public string DtmIdentificationMenu
    {
      get
      {
        // Any access type other than online selects the offline menu. With no AcessType key the
        // default is online, so the online menu is returned.
        if (DtmDataAccessType != EddAccessType.eatONLINE)
        {
          return _DtmIdentificationMenuOffline;
        }
        else
        {
          return _DtmIdentificationMenuOnline;
        }

      }
    }

    public EddAccessType DtmDataAccessType
    {
      get
      {
        if (_SdkInitStringStore.ContainsKey(_InitStringAcessTypeKey))
        {
          string accessType = _SdkInitStringStore.GetValue(_InitStringAcessTypeKey);
          // The match ignores case, so "online" and "Online" both give eatONLINE. Any other value,
          // such as "offline" or a misspelt "onlin", gives eatOFFLINE rather than an error.
          if (accessType.Equals("ONLINE", StringComparison.InvariantCultureIgnoreCase))
          {
            return EddAccessType.eatONLINE;
          }
          else
          {
            return EddAccessType.eatOFFLINE;
          }
        }
        else
        {
          return _DefaultAcessType;
        }
      }
    }

    public string GuiLayout
    {
      get
      {        
        if (_SdkInitStringStore.ContainsKey(_InitStringGuiLayoutKey))
        {
          return _SdkInitStringStore.GetValue(_InitStringGuiLayoutKey);
        } else
        {
          // When the key is missing this returns an empty string, not the "Advanced" value exposed
          // by DefaultGuiLayout.
          return string.Empty;
        }
      }
    }

    public string DefaultGuiLayout
    {
      get
      {
        return _DefaultGuiLayout;
      }
    }

  

    public string DtmConfigurationFileName
    {
      get 
      {
      return _DtmConfigurationFileName;  
      }
    }

    public string DtmConfigurationSchemaFileName    
    {
      get 
      {
        return _DtmConfigurationSchemaFileName;
      }
    }

    public string DtmConfigurationPath
    {
      get 
      {
        return _DtmConfigurationPath;
      }
    }

    public string ModulePath
    {
      get 
      {
        return _ModulePath;
      } 
    }

    public FileLocator FileLocator
    {
      get 
      {
        return _FileLocator;
      }
    }

    public string DtmToolbarMenu
    {
      get
      {
        if( _SdkInitStringStore.ContainsKey( _InitStringToolbarMenuKey ) )
        {
          return _SdkInitStringStore.GetValue( _InitStringToolbarMenuKey );
        }
        else
        {
          // Empty string when the init string names no toolbar menu.
          return string.Empty;
        }
      }
    }

    public string RootMenuStyle
    {
      get
      {
        if( _SdkInitStringStore.ContainsKey( _InitStringMenuStyleKey ) )
        {
          return _SdkInitStringStore.GetValue( _InitStringMenuStyleKey );
        }
        else
        {
          return string.Empty;
        }
      }
    }

    #endregion

    /// <summary>
    /// Exposes the parsed store itself, so init string keys beyond the named properties can also be
    /// read.
    /// </summary>
    public SdkInitStringStore SdkInitStringStore
    {
      get
      {
        return _SdkInitStringStore;
      }
    }
  }
}
